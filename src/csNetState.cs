/*
 * Reports whether the device has any internet route, either carrier data or local network, and
 * logs the raw state through csDebug.
 */
using UnityEngine;

public class csNetState : MonoBehaviour {
    public static bool internetReachability()
    {
        NetworkReachability state = Application.internetReachability;
        csDebug.d("Net State : " + state.ToString());
        if (state == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return true;
        } else if (state == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        // NotReachable and any other state return false.
        return false;
    }
}

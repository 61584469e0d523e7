/*
 * Dresses the single-player game scene after the base setup. The map index picks one of eleven
 * background slots, and the gameBgIdx value for that slot chooses a camera colour and four sprite
 * paths: background, sky, top and bottom. The sprites are loaded from Resources. In the two
 * grayscale play modes, the background, top and bottom images get a grayscale material. Every
 * other mode clears their material, so nothing carries over between scenes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleModeController : GameController
{
    public Image imgBG;
    public Image imgTopSky;
    public Image imgTopBG;
    public Image imgBottomBG;

    protected override void Start()
    {
        base.Start();

        string bgSpr = string.Empty;
        string topSpr = string.Empty;
        string bottomSpr = string.Empty;
        string topSky = string.Empty;

        // MapIdx / STAGE_ICON_CNT gives the stage group, and % 11 wraps it into 0 to 10, so
        // gameBgIdx needs at least eleven entries. For example, group 13 reads slot 13 % 11 = 2.
        int bgIdx = gameBgIdx[GameDataManager.Instance.MapIdx / GameDefine.STAGE_ICON_CNT % 11];
        Debug.Log("Map : " + GameDataManager.Instance.MapIdx + " / " + bgIdx);

        // The cases differ only in camera colour and sprite paths. Any value without its own case,
        // like 5, uses the top6 and sky5 set.
        switch (bgIdx)
        {
            // Slots 0 and 8 share one look. Slot 1 differs from them only by using top2.
            case 0:
            case 8:
                mainCamera.backgroundColor = csColors.setColorHexRGB(0x5d5241);
                bgSpr = "_Textures/GameBg/bg1";
                bottomSpr = "_Textures/GameBg/bottom3";
                topSpr = "_Textures/GameBg/top1";
                topSky = "_Textures/GameBg/sky";
                break;

            case 1:
                mainCamera.backgroundColor = csColors.setColorHexRGB(0x5d5241);
                bgSpr = "_Textures/GameBg/bg1";
                bottomSpr = "_Textures/GameBg/bottom3";
                topSpr = "_Textures/GameBg/top2";
                topSky = "_Textures/GameBg/sky";
                break;

            case 2:
            case 9:
                mainCamera.backgroundColor = csColors.setColorHexRGB(0x1d3d54);
                bgSpr = "_Textures/GameBg/bg2";
                bottomSpr = "_Textures/GameBg/bottom2";
                topSpr = "_Textures/GameBg/top3";
                topSky = "_Textures/GameBg/sky";
                break;

            // These match 2 and 9 in colour, background and bottom, and differ only by using top4.
            case 3:
            case 7:
            case 10:
                mainCamera.backgroundColor = csColors.setColorHexRGB(0x1d3d54);
                bgSpr = "_Textures/GameBg/bg2";
                bottomSpr = "_Textures/GameBg/bottom2";
                topSpr = "_Textures/GameBg/top4";
                topSky = "_Textures/GameBg/sky";
                break;

            // The same brown set as 0, with top5 and the sky5 sky instead.
            case 4:
            case 6:
                mainCamera.backgroundColor = csColors.setColorHexRGB(0x5d5241);
                bgSpr = "_Textures/GameBg/bg1";
                bottomSpr = "_Textures/GameBg/bottom3";
                topSpr = "_Textures/GameBg/top5";
                topSky = "_Textures/GameBg/sky5";
                break;

            case 5:
            default:
                mainCamera.backgroundColor = csColors.setColorHexRGB(0x5d5241);
                bgSpr = "_Textures/GameBg/bg1";
                bottomSpr = "_Textures/GameBg/bottom3";
                topSpr = "_Textures/GameBg/top6";
                topSky = "_Textures/GameBg/sky5";
                break;
        }
        // Resources.Load returns null for a missing path, and the as-cast then leaves that Image
        // with no sprite.
        imgBG.sprite = Resources.Load(bgSpr, typeof(Sprite)) as Sprite;
        imgTopSky.sprite = Resources.Load(topSky, typeof(Sprite)) as Sprite;
        imgTopBG.sprite = Resources.Load(topSpr, typeof(Sprite)) as Sprite;
        imgBottomBG.sprite = Resources.Load(bottomSpr, typeof(Sprite)) as Sprite;

        //추억모드는
        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalGrayMode) {
            imgBG.material = Resources.Load("Materials/UI-Grayscale", typeof(Material)) as Material;
            imgTopBG.material = Resources.Load("Materials/UI-Grayscale", typeof(Material)) as Material;
            imgBottomBG.material = Resources.Load("Materials/UI-Grayscale", typeof(Material)) as Material;
        }
        else {
            imgBG.material = null;
            imgTopBG.material = null;
            imgBottomBG.material = null;
        }
    }

    protected override void Update()
    {
        base.Update();
    }
}

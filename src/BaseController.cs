/*
 * Base class for controllers: one camera field and empty, overridable Unity lifecycle hooks.
 */
using UnityEngine;

public class BaseController : GameDefine
{
	public Camera mainCamera;

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}
}

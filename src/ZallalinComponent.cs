using UnityEngine;

/// <summary>
/// Base for objects ZallalinSDK notifies; overrides are optional, the defaults do nothing.
/// </summary>
public class ZallalinComponent : MonoBehaviour {

	public virtual void FreashData ()
	{
	}

	public virtual void TwPostSucceeded ()
	{
	}

	public virtual void FBPostSucceeded ()
	{
	}

	public virtual void BuySucceeded ()
	{
	}

	public virtual void OnRewardAdCompleted ()
	{
	}
}

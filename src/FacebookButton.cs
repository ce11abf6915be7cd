/*
 * The Facebook buttons of the HUD and the social menu: the view wires each button to one of these,
 * and each hands on to FacebookManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookButton : MonoBehaviour
{
	public void Login()
	{
		FacebookManager.LoginWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" });
	}

	public void AppInvite()
	{
		FacebookManager.AppInvite();
	}

	public void AppRequest()
	{
		FacebookManager.AppRequest();
	}
}

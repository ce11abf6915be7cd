/*
 * Defines a BaseGameEvent subtype exposed through one shared static Instance.
 */
using UnityEngine;
using Facebook.Unity;
using Cheftown2;
using UniRx;

public class FacebookUserInfoReceived : BaseGameEvent {
    public static readonly FacebookUserInfoReceived Instance
        = new FacebookUserInfoReceived();
}

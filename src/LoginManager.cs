/*
 * Signs the player in to GameSparks, either as a device guest or through Facebook, and reports the
 * outcome through an Action<bool> stored in m_Callback. The Facebook path goes CallFBInit, then
 * FB.Init if needed, then CallFBLogin, a login with publish permissions, GameSparksLogin and
 * SendFacebookConnectRequest. A successful path ends in UserManager.UpdateInformation, which is
 * given the callback, and every failure calls it with false.
 */
using UnityEngine;
using UnityEngine.UI;


using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

using Facebook.Unity;
using CodeStage.AntiCheat.ObscuredTypes;

using System.Collections.Generic;

using System;

public class LoginManager : MonoBehaviour
{
	/// <summary>
	/// Shared by both flows, so a new call replaces it and only the latest caller is told the
	/// result.
	/// </summary>
	private Action<bool> m_Callback;
	string TestAccessToken = "YOUR_FACEBOOK_TEST_ACCESS_TOKEN";

	public void GuestAutorization(Action<bool> _Callback)
		{	
        // Create a device authentication request to authenticate the user using 
        //their device id and store the resulting user authentication token (X-GSAuthToken) 
        //for authenticating future requests to GameSparks
		m_Callback = _Callback;

			new DeviceAuthenticationRequest().SetDisplayName("Guest").Send((response) =>
            {
            if (response.HasErrors)
				{			
				m_Callback(false);
				}
			else
                {
				UserManager.Instance.UpdateInformation(m_Callback);
				}
			});	
   		}

	public void CallFBInit(Action<bool> _Callback, bool NeedInit)
		{
    	m_Callback = _Callback;

	    // When the SDK is not initialised and NeedInit is false, failure is reported without
	    // trying to initialise.
	    if(FB.IsInitialized)
	        	CallFBLogin();
	    else
			if (NeedInit)
				FB.Init(OnInitComplete, OnHideUnity);
            else
				m_Callback(false);
		}
			
    private void OnInitComplete()
    	{
		CallFBLogin();
    	}

    private void OnHideUnity(bool isGameShown)
    	{
        Debug.Log("Is game showing? " + isGameShown);
    	}
    


	void CallFBLogin()
		{
		if(!FB.IsLoggedIn)
			{
			var perms = new List<string>() 
				{"publish_actions"};
			FB.LogInWithPublishPermissions(perms, GameSparksLogin);
			}
		else
			{
			// When already logged in, the current token goes straight to GameSparks with no new
			// login prompt.
			SendFacebookConnectRequest(AccessToken.CurrentAccessToken.TokenString);
			}
		}
		
	public void FBLogout()
		{
		FB.LogOut();
		}

	void GameSparksLogin(IResult fbResult)
		{
		// Success is judged by FB.IsLoggedIn, not by fbResult. A cancelled or failed login clears
		// the Facebook-connect need and reports false.
		if (!FB.IsLoggedIn)
			{
            UserManager.Instance.SetNeedFBConnect(false);
			m_Callback(false);
			return;			
			}

		SendFacebookConnectRequest(AccessToken.CurrentAccessToken.TokenString);
        }


    void SendFacebookConnectRequest(string _AccessToken)
    {
		new FacebookConnectRequest().SetAccessToken(_AccessToken).SetSyncDisplayName(true).Send((response) => 
			{
			if (response.HasErrors)
				{			
				Debug.Log("Something failed when connecting with Facebook " + response.Errors);
				m_Callback(false);
				}
			else
				{
				// The flag is written and saved only the first time, and is never cleared here.
				if (!ObscuredPrefs.GetBool("FacebookLoged", false))
					{
					ObscuredPrefs.SetBool("FacebookLoged", true);
					ObscuredPrefs.Save();
					}
				
                UserManager.Instance.SetNeedFBConnect(true);
				UserManager.Instance.UpdateInformation(m_Callback);
				}
             });
	}
	
}

// Stand-in for the HSP sign-in SDK: login succeeds as a guest whose member number is kept in a file in the data folder; logout calls its listeners.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace HSPNative
{
	public enum HSPLogLevelType
	{
		HSP_LOG_LEVEL_OFF,
		HSP_LOG_LEVEL_INFO,
	}

	public enum HSPLaunchingZoneType
	{
		HSP_LAUNCHING_ZONE_TRIAL,
	}

	public class HSPConfiguration
	{
		static readonly HSPConfiguration sInstance = new HSPConfiguration();

		public static HSPLaunchingZoneType LaunchingZone { get; set; }
		public static HSPLogLevelType LogLevel { get; set; }
		public static bool UseUiForMaintenance { get; set; }
		public static bool UseUiForVersionCheck { get; set; }
		public static bool UseUiForWelcomeMessage { get; set; }
		public static string MarketCode { get; set; }

		public static HSPConfiguration GetInstance()
		{
			return sInstance;
		}

		public HSPLaunchingZoneType GetLaunchingZone()
		{
			return LaunchingZone;
		}
	}

	// Code 0 is success.
	public class HSPResult
	{
		const int CODE_SUCCESS = 0;

		int mCode;

		public HSPResult(int code)
		{
			mCode = code;
		}

		public bool IsSuccess()
		{
			return mCode == CODE_SUCCESS;
		}

		public int GetCode()
		{
			return mCode;
		}
	}

	public class HSPCore
	{
		public interface HSPLoginCB
		{
			void OnLogin(HSPResult result, bool is_playable);
		}

		public interface HSPAfterLogoutListener
		{
			void OnAfterLogout();
		}

		public interface HSPBeforeResetAccountListener
		{
			void OnBeforeResetAccount();
		}

		public interface HSPAfterLoginListener
		{
			void OnAfterLogin();
		}

		public enum HSPOAuthProviderType
		{
			HSP_PROVIDER_GUEST,
		}

		public enum HSPState
		{
			HSP_STATE_INIT,
			HSP_STATE_ONLINE,
		}

		// The file in the data folder that keeps the guest's member number.
		const string MemberFile = "hsp_member_no";

		static HSPCore sInstance;

		HSPState mState = HSPState.HSP_STATE_INIT;
		long mMemberNo;
		List<HSPAfterLogoutListener> mLogoutListeners = new List<HSPAfterLogoutListener>();

		// Null until CreateInstance.
		public static HSPCore GetInstance()
		{
			return sInstance;
		}

		public static void CreateInstance(int gameNo, string secretKey, string version)
		{
			sInstance = new HSPCore();
		}

		public HSPState GetState()
		{
			return mState;
		}

		// 0 until logged in.
		public long GetMemberNo()
		{
			return mMemberNo;
		}

		public void AddAfterLogoutListener(HSPAfterLogoutListener l)
		{
			mLogoutListeners.Add(l);
		}

		// No account is ever reset here, so the listener is never called.
		public void AddBeforeResetAccountListener(HSPBeforeResetAccountListener l)
		{
		}

		public void Login(bool manualLogin, HSPLoginCB cb, object userData)
		{
			LoginAsGuest(cb);
		}

		public void Login(HSPOAuthProviderType provider, HSPLoginCB cb, object userData)
		{
			LoginAsGuest(cb);
		}

		public void Logout(object cb)
		{
			mMemberNo = 0;
			mState = HSPState.HSP_STATE_INIT;
			foreach (HSPAfterLogoutListener l in mLogoutListeners.ToArray()) l.OnAfterLogout();
		}

		// Answers at once: the guest of this data folder, made on the first login.
		void LoginAsGuest(HSPLoginCB cb)
		{
			string path = Path.Combine(Application.persistentDataPath, MemberFile);
			long no;
			if (!File.Exists(path) || !long.TryParse(File.ReadAllText(path).Trim(), out no) || no <= 0)
			{
				no = new System.Random().Next(1, int.MaxValue);
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(path, no.ToString());
			}
			mMemberNo = no;
			mState = HSPState.HSP_STATE_ONLINE;
			if (cb != null) cb.OnLogin(new HSPResult(0), true);
		}
	}
}

namespace HSPUI
{
	// A page of the SDK's own UI, named by the game.
	public class HSPUiUri
	{
		public string name { get; private set; }

		public HSPUiUri(string name)
		{
			this.name = name;
		}
	}

	public static class HSPUiFactory
	{
		public static HSPUiUri GetUiUri(string name)
		{
			return new HSPUiUri(name);
		}
	}

	// Opens nothing: the SDK's pages are not rebuilt.
	public class HSPUiLauncher
	{
		static readonly HSPUiLauncher sInstance = new HSPUiLauncher();

		public static HSPUiLauncher GetInstance()
		{
			return sInstance;
		}

		public void Launch(HSPUiUri uri)
		{
			UnityEngine.Debug.Log("HSP page not available: " + uri.name);
		}
	}
}

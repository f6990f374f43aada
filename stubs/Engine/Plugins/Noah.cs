// Stand-in for the Noah ad SDK (NoahUnity): connects and answers through NoahHandlerInterface; shows and rewards nothing.
using UnityEngine;

namespace NoahUnity
{
	// What the game's object "Noah" receives; the payloads are JSON with a "result" code.
	public interface NoahHandlerInterface
	{
		void On15minutes();
		void OnCommit(string arg);
		void OnConnect(string arg);
		void OnDelete(string arg);
		void OnGetPoint(string arg);
		void OnGUID(string arg);
		void OnPurchased(string arg);
		void OnUsedPoint(string arg);
		void OnBannerView(string arg);
		void OnReview(string arg);
		void OnRewardView(string arg);
		void OnOffer(string arg);
		void OnShop(string arg);
		void NoahBannerWallViewControllerDidFnish(string arg);
		void NoahOfferViewControllerDidDisappear(string arg);
	}

	public class Noah
	{
		public enum ResultState
		{
			OK,
			FAILED,
			CANCEL,
			UNCONNECTED,
			NG,
			NOT_YET,
			REQUESTING,
			REQUIRE_UPDATE,
			TIMEOUT,
		}

		public enum BannerSize
		{
			SIZE_320_50,
		}

		public enum BannerEffect
		{
			NO_EFFECT,
		}

		public enum RewardEffect
		{
			NO_EFFECT,
		}

		public enum Orientation
		{
			PORTRAIT,
		}

		static readonly Noah sInstance = new Noah();

		public static Noah Instance
		{
			get { return sInstance; }
		}

		public static ResultState ConvertResultState(int state)
		{
			return (ResultState)state;
		}

		public void SetDebugMode(bool debug)
		{
		}

		// Answers OnConnect with OK at once.
		public void Connect(string consumerKey, string secretKey, string actionId)
		{
			NoahHandlerInterface handler = Handler();
			if (handler != null) handler.OnConnect(Result(ResultState.OK));
		}

		// Answers OnGUID with OK at once.
		public void SetGUID(string guid)
		{
			NoahHandlerInterface handler = Handler();
			if (handler != null) handler.OnGUID(Result(ResultState.OK));
		}

		// No offer wall here.
		public bool GetOfferFlag()
		{
			return false;
		}

		public void Offer(string guid, Orientation orientation)
		{
		}

		public int GetRewardNum()
		{
			return 0;
		}

		public Vector2 GetBannerSize(BannerSize size)
		{
			return new Vector2(320f, 50f);
		}

		public Vector2 GetRewardSize()
		{
			return Vector2.zero;
		}

		public void SetBannerEffect(BannerEffect effect)
		{
		}

		public void SetRewardEffect(RewardEffect effect)
		{
		}

		public void ShowBannerView(BannerSize size, float x, float y)
		{
		}

		public void ShowRewardView(float x, float y)
		{
		}

		public void CloseBanner()
		{
		}

		public void CloseOffer()
		{
		}

		public void CloseShop()
		{
		}

		public void Suspend()
		{
		}

		public void Resume()
		{
		}

		public void Close()
		{
		}

		// The SDK answers the game's object named "Noah".
		static NoahHandlerInterface Handler()
		{
			GameObject go = GameObject.Find("Noah");
			return go != null ? go.GetComponent<NoahHandlerInterface>() : null;
		}

		static string Result(ResultState state)
		{
			return "{\"result\":" + (int)state + "}";
		}
	}
}

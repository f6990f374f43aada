/*
 * Declares an entity contract with an id, an update hook that receives a MonoBehaviour, and a
 * message hook. It also declares two state callback delegates and two structs, each pairing an
 * entity or a message with an int level.
 */
using UnityEngine;

namespace jp.co.quaronex.common
{
	public interface IGameEntity{
		string GameEntityId{ get; }
		void OnUpdate( MonoBehaviour mb );
		void OnMessage( Message msg );
	}

	public delegate void FuncStateUpdate( int state_index, uint loop_count, object delivery );
	public delegate bool FuncStateMessage( int state_index, Message msg );

	public struct GeWrap{
		public int lv;
		public IGameEntity ge;
	}
	public struct MsgWrap{
		public int lv;
		public float tm;
		public long seq;
		public Message msg;
	}
}

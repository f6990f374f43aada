/*
 * Provides a message bus for game entities and a layered state machine. GM queues entity
 * additions, removals and timed messages, and Dispatch applies them in order: removals, then
 * additions, then delivery of due messages into per-entity inboxes, then OnMessage calls for each
 * inbox entry followed by OnUpdate, in level-then-id order. StateMachine keeps, for each level, a
 * ring of state slots used as a stack; UpdateAll calls the top update function with a running call
 * count, and StateBinder turns a level's updates off until it is disposed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace jp.co.quaronex.common
{
    public class GeWrapCmp : IComparer<GeWrap>
    {
        public int Compare(GeWrap g1, GeWrap g2)
        {
            // Orders entities by level, then by id, so entities on the same level stay distinct keys.
            int ret = g1.lv - g2.lv;
            if (ret != 0) return ret;
            // Ordinal comparison keeps the order independent of culture settings.
            return string.CompareOrdinal(g1.ge.GameEntityId, g2.ge.GameEntityId);
        }
    }

    public class MsgWrapCmp : IComparer<MsgWrap>
    {
        public int Compare(MsgWrap m1, MsgWrap m2)
        {
            // Earlier due time first, then lower level, then the order they were sent in, so
            // every message is a distinct key.
            float ret_t = m1.tm - m2.tm;
            // The float difference is tested rather than cast to int, so a gap such as 0.3 seconds
            // still orders the two messages; with equal times and levels 2 and 5 the result is -3,
            // so the level-2 message comes first.
            if (ret_t == 0) return m1.lv != m2.lv ? m1.lv - m2.lv : m1.seq.CompareTo(m2.seq);
            else if (ret_t > 0) return 1;
            else return -1;
        }
    }
    public class GM
    {
        /// <summary>
        /// Maps an id to its wrapper for lookups; only entities applied by Dispatch are present.
        /// </summary>
        private static Dictionary<string, GeWrap> sIdGeDic = new Dictionary<string, GeWrap>();
        /// <summary>
        /// Holds each entity's inbox, keyed by wrapper so Dispatch walks entities in level-then-id
        /// order.
        /// </summary>
        private static SortedDictionary<GeWrap, List<Message>> sGeMsgDic = new SortedDictionary<GeWrap, List<Message>>(new GeWrapCmp());
        /// <summary>
        /// Pending additions and removal ids, applied only at the start of the next Dispatch.
        /// </summary>
        private static List<GeWrap> sAddGeLst = new List<GeWrap>();
        private static List<string> sRmGeLst = new List<string>();

        /// <summary>
        /// The value is either a single receiver id string or a HashSet of ids, as Dispatch checks
        /// its type.
        /// </summary>
        private static SortedDictionary<MsgWrap, object> sMsgPool = new SortedDictionary<MsgWrap, object>(new MsgWrapCmp());
        /// <summary>
        /// Grows by one per sent message, so two messages with the same time and level still
        /// compare as different keys.
        /// </summary>
        private static long sMsgSeq;
        /// <summary>
        /// sMsgSeq is left as is, so sequence numbers keep rising across clears.
        /// </summary>
        public static void Clear()
        {
            sIdGeDic.Clear();
            sGeMsgDic.Clear();
            sAddGeLst.Clear();
            sRmGeLst.Clear();
            sMsgPool.Clear();
        }

        /// <summary>
        /// The entity cannot be found by GetFromId or receive messages until the next Dispatch; a
        /// duplicate id makes Dispatch throw from Dictionary.Add.
        /// </summary>
        public static void Add(IGameEntity ge, int lv)
        {
            GeWrap gwp = new GeWrap();
            gwp.lv = lv;
            gwp.ge = ge;
            sAddGeLst.Add(gwp);
        }

        /// <summary>
        /// Because Dispatch applies removals before additions, removing an entity queued by Add
        /// before the same Dispatch leaves it registered.
        /// </summary>
        public static void Remove(IGameEntity ge)
        {
            sRmGeLst.Add(ge.GameEntityId);
        }

        public static IGameEntity GetFromId(string id)
        {
            GeWrap gwp;
            if (sIdGeDic.TryGetValue(id, out gwp))
            {
                return gwp.ge;
            }
            else
            {
                return null;
            }
        }

        public static void MessageTo(string to_id, Message msg, float delay, int lv)
        {
            MsgWrap mwp = new MsgWrap();
            mwp.msg = msg;
            mwp.lv = lv;
            // With Time.time at 10.0 and a delay of 0.5, the message is due at 10.5 and goes out
            // at the first Dispatch where Time.time is at least 10.5.
            mwp.tm = Time.time + delay;
            mwp.seq = ++sMsgSeq;

            sMsgPool.Add(mwp, to_id);
        }
        public static void MessageTo(HashSet<string> to_id_set, Message msg, float delay, int lv)
        {
            MsgWrap mwp = new MsgWrap();
            mwp.msg = msg;
            mwp.lv = lv;
            mwp.tm = Time.time + delay;
            mwp.seq = ++sMsgSeq;

            // The set itself is stored, so changes made to it before delivery change who receives
            // the message.
            sMsgPool.Add(mwp, to_id_set);
        }

        public static void Dispatch(MonoBehaviour mb)
        {
            foreach (string rm_id in sRmGeLst)
            {
                GeWrap rm_gwp;
                if (!sIdGeDic.TryGetValue(rm_id, out rm_gwp)) continue;

                sIdGeDic.Remove(rm_id);
                sGeMsgDic.Remove(rm_gwp);
            }
            sRmGeLst.Clear();

            foreach (GeWrap gwp in sAddGeLst)
            {
                sIdGeDic.Add(gwp.ge.GameEntityId, gwp);
                sGeMsgDic.Add(gwp, new List<Message>());
            }
            sAddGeLst.Clear();

            // Handle message
            List<MsgWrap> remove_msg_lst = new List<MsgWrap>();
            foreach (var gme in sMsgPool)
            {
                MsgWrap mwp = gme.Key;
                // The pool is sorted by due time first, so the first message not yet due means no
                // later one is due either.
                if (mwp.tm > Time.time) break;

                // A message sent to a null receiver is dropped without delivery.
                if (gme.Value == null)
                {
                    remove_msg_lst.Add(mwp);
                }
                else
                {
                    GeWrap rcv_gwp;
                    if (gme.Value.GetType() == typeof(string))
                    {
                        string rcv_entity_id = (string)gme.Value;
                        if (sIdGeDic.TryGetValue(rcv_entity_id, out rcv_gwp))
                        {
                            // Ids that are not registered are skipped, and the message is still
                            // removed below, so it is never retried.
                            sGeMsgDic[rcv_gwp].Add(mwp.msg);
                        }
                    }
                    else
                    {
                        HashSet<string> rcv_id_set = (HashSet<string>)gme.Value;
                        foreach (string rcv_entity_id in rcv_id_set)
                        {
                            if (sIdGeDic.TryGetValue(rcv_entity_id, out rcv_gwp))
                            {
                                sGeMsgDic[rcv_gwp].Add(mwp.msg);
                            }
                        }
                    }
                    remove_msg_lst.Add(mwp);
                }
            }
            // Removal happens after the loop because changing a SortedDictionary while enumerating
            // it throws.
            foreach (MsgWrap rm_mwp in remove_msg_lst)
            {
                sMsgPool.Remove(rm_mwp);
            }

            // Update per entity
            foreach (var gmt in sGeMsgDic)
            {
                GeWrap gwp = gmt.Key;
                IGameEntity ge = gwp.ge;
                List<Message> msg_lst = gmt.Value;

                // The entity's messages are handed on before its update; the inbox is cleared after.
                foreach (Message msg in msg_lst)
                {
                    ge.OnMessage(msg);
                }
                // Add, Remove and MessageTo called from these callbacks only fill the pending
                // lists or the pool, so sGeMsgDic is not changed while it is being enumerated; a
                // zero-delay message sent here arrives at the next Dispatch.
                ge.OnUpdate(mb);
                if (sGeMsgDic[gwp].Count > 0)
                {
                    sGeMsgDic[gwp].Clear();
                }
            }
        }
    }

    public class Message
    {
        public int msgId;
        public object notifer;
        public object exInfo;

        public Message(int msg_id, object notifer, object ex_info)
        {
            this.msgId = msg_id;
            this.notifer = notifer;
            this.exInfo = ex_info;
        }
    }

    // State machine
    public class HdlState
    {
        public FuncStateUpdate[] updFuncs;
        public FuncStateMessage[] msgFuncs;
        public object[] deliveries;

        // update counter
        public uint[] counts;
        /// <summary>
        /// UpdateAll skips a level whose flag is false; Message and MessageAll do not check it.
        /// </summary>
        public bool isActive;
        public int cursor;
    }

    /// <summary>
    /// Bind's constructor sets the level inactive and Dispose sets it active again, so a using
    /// block around Bind pauses that level's updates; the finalizer only drops the reference and
    /// does not reactivate it.
    /// </summary>
    public class StateBinder : System.IDisposable
    {
        HdlState pool_hst;
        public StateBinder(HdlState hst)
        {
            pool_hst = hst;
            pool_hst.isActive = false;
        }
        ~StateBinder()
        {
            if (pool_hst != null) pool_hst = null;
        }
        #region IDisposable メンバ

        public void Dispose()
        {
            if (pool_hst != null)
            {
                pool_hst.isActive = true;
                pool_hst = null;
            }
        }

        #endregion
    }

    // Actually, it is operation class
    public class StateMachine
    {
        private int mStateCnt;
        private int mCurMax;

        private HdlState[] mStates;

        /// <summary>
        /// Constructor
        /// </summary>
        public StateMachine()
        {
            init(4, 8);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="level_cnt">State level count</param>
        /// <param name="cursor_max">Max cursor (Max state depth) </param>
        public StateMachine(int level_cnt, int cursor_max = 8)
        {
            init(level_cnt, cursor_max);
        }

        /// <summary>
        /// A level count of 0 becomes 1 and a cursor max of 1 becomes 2; the cursor starts on the
        /// last slot, so with 8 slots the first push lands on slot 6.
        /// </summary>
        private void init(int level_max, int cursor_max)
        {
            if (level_max <= 0) level_max = 1;
            if (cursor_max <= 1) cursor_max = 2;
            mStateCnt = level_max;
            mCurMax = cursor_max;
            mStates = new HdlState[mStateCnt];

            for (int cnt1 = 0; cnt1 < mStateCnt; cnt1++)
            {
                mStates[cnt1] = new HdlState();
                mStates[cnt1].updFuncs = new FuncStateUpdate[mCurMax];
                mStates[cnt1].msgFuncs = new FuncStateMessage[mCurMax];
                mStates[cnt1].deliveries = new object[mCurMax];
                mStates[cnt1].counts = new uint[mCurMax];
                mStates[cnt1].isActive = true;
                mStates[cnt1].cursor = mCurMax - 1;

                for (int cnt2 = 0; cnt2 < mCurMax; cnt2++)
                {
                    mStates[cnt1].updFuncs[cnt2] = null;
                    mStates[cnt1].msgFuncs[cnt2] = null;
                    mStates[cnt1].deliveries[cnt2] = null;
                    mStates[cnt1].counts[cnt2] = 0;
                }
            }
        }

        public void PushState(int idx, FuncStateUpdate st_upd = null, FuncStateMessage st_msg = null, object dlv = null)
        {
            HdlState hst = mStates[idx];
            // Moves the cursor down one slot with wraparound, so cursor 0 with 8 slots becomes 7;
            // after as many pushes as slots with no pops, the oldest entry is overwritten.
            int new_cur = (hst.cursor + mCurMax - 1) % mCurMax;

            hst.updFuncs[new_cur] = st_upd;
            hst.msgFuncs[new_cur] = st_msg;
            hst.deliveries[new_cur] = dlv;
            hst.counts[new_cur] = 0u;
            hst.cursor = new_cur;
        }

        public void PopState(int idx)
        {
            // clear current state
            HdlState hst = mStates[idx];

            int cur = hst.cursor;
            hst.updFuncs[cur] = null;
            hst.msgFuncs[cur] = null;
            hst.deliveries[cur] = null;
            hst.counts[cur] = 0;
            // Moving the cursor back up one slot exposes the state below, whose call count was
            // kept while it was covered.
            hst.cursor = (cur + 1) % mCurMax;
        }

        /// <summary>
        /// The replacing state starts with a count of 0 because PushState resets it.
        /// </summary>
        public void ReplaceState(int idx, FuncStateUpdate st_upd = null, FuncStateMessage st_msg = null, object dlv = null)
        {
            PopState(idx);
            PushState(idx, st_upd, st_msg, dlv);
        }

        public void PushNoneState(int idx)
        {
            // A null update function makes UpdateAll skip this level while the state beneath stays
            // ready for PopState.
            PushState(idx, null, null);
        }

        public FuncStateUpdate CurState(int idx)
        {
            HdlState hst = mStates[idx];
            return hst.updFuncs[hst.cursor];
        }

        public string DebugCurState(int idx)
        {
            HdlState hst = mStates[idx];
            int cur = hst.cursor;
            if (hst.updFuncs[cur] == null)
            {
                return "Null State";
            }
            else
            {
                return hst.updFuncs[cur].Method.Name + ":(" + hst.counts[cur] + ")";
            }
        }

        public string DebugPrevState(int idx)
        {
            HdlState hst = mStates[idx];
            int cur = hst.cursor;
            // The previous state sits one slot above the cursor, since pushes move the cursor
            // down.
            cur = (cur + 1) % mCurMax;
            if (hst.updFuncs[cur] == null)
            {
                return "Null State";
            }
            else
            {
                return hst.updFuncs[cur].Method.Name + ":(" + hst.counts[cur] + ")";
            }
        }

        public void UpdateAll()
        {
            for (int cnt1 = 0; cnt1 < mStateCnt; cnt1++)
            {
                HdlState hst = mStates[cnt1];
                int cur = hst.cursor;
                FuncStateUpdate func = hst.updFuncs[cur];
                if (func != null && hst.isActive)
                {
                    hst.counts[cur]++;
                    // The count reaches 0 only on the first call after a push; on reaching
                    // uint.MaxValue it is reset to 2, so the function then sees 1 instead of 0.
                    if (hst.counts[cur] == uint.MaxValue)
                    {
                        hst.counts[cur] = 2;
                    }
                    // The function gets the level index, the number of earlier calls in this
                    // state, and the object given when the state was pushed.
                    func(cnt1, hst.counts[cur] - 1, hst.deliveries[cur]);
                }
            }
        }

        public void Message(int idx, Message msg)
        {
            HdlState hst = mStates[idx];
            int cur = hst.cursor;
            FuncStateMessage func_message = hst.msgFuncs[cur];
            if (func_message == null) return;
            func_message(idx, msg);
        }

        public void MessageAll(Message msg)
        {
            for (int cnt1 = 0; cnt1 < mStateCnt; cnt1++)
            {
                HdlState hst = mStates[cnt1];
                int cur = hst.cursor;
                FuncStateMessage func_message = hst.msgFuncs[cur];
                if (func_message == null) continue;
                // Levels are tried from index 0 up, and the first handler that returns true stops
                // delivery to higher levels.
                if (func_message(cnt1, msg)) return;
            }
        }

        public System.IDisposable Bind(int idx)
        {
            HdlState hst = mStates[idx];
            return new StateBinder(hst);
        }
    }
}

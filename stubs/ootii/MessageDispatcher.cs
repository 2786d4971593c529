// Stand-in for ootii's MessageDispatcher: listeners by message type; a sent message reaches them at once.
using System.Collections.Generic;

namespace com.ootii.Messages
{
    public static class MessageDispatcher
    {
        private static readonly Dictionary<string, List<MessageHandler>> s_listeners = new Dictionary<string, List<MessageHandler>>();

        static MessageDispatcher()
        {
            // Listeners are dropped whenever the engine host resets, so each boot starts with
            // none. The public dispatcher has no such hook.
            UnityEngine.EngineHost.OnReset += () => s_listeners.Clear();
        }

        public static void AddListener(string rMessageType, MessageHandler rHandler, bool rImmediate = false)
        {
            if (rMessageType == null || rHandler == null) return;
            List<MessageHandler> list;
            if (!s_listeners.TryGetValue(rMessageType, out list))
            {
                list = new List<MessageHandler>();
                s_listeners[rMessageType] = list;
            }
            if (!list.Contains(rHandler)) list.Add(rHandler);
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler, bool rImmediate = false)
        {
            List<MessageHandler> list;
            if (rMessageType != null && s_listeners.TryGetValue(rMessageType, out list)) list.Remove(rHandler);
        }

        public static void SendMessage(string rType)
        {
            List<MessageHandler> list;
            if (rType == null || !s_listeners.TryGetValue(rType, out list)) return;
            IMessage message = new Message { Type = rType };
            // A copy, because handlers may add or remove listeners while the message is delivered.
            foreach (MessageHandler handler in list.ToArray())
            {
                if (list.Contains(handler)) handler(message);
            }
        }
    }
}

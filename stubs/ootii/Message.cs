// Stand-in for ootii's Message: the plain message that MessageDispatcher sends.
namespace com.ootii.Messages
{
    public class Message : IMessage
    {
        public string Type { get; set; }
        public object Sender { get; set; }
        public object Data { get; set; }
    }
}

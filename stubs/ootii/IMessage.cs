// Stand-in for ootii's IMessage: what a listener receives.
namespace com.ootii.Messages
{
    public interface IMessage
    {
        string Type { get; set; }
        object Sender { get; set; }
        object Data { get; set; }
    }
}

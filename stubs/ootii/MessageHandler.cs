// Stand-in for ootii's MessageHandler: a listener of a message type.
namespace com.ootii.Messages
{
    public delegate void MessageHandler(IMessage rMessage);
}

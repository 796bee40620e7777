// Stand-in for the sound engine's AkCallbackType, the kind of event callback named by the project's
// AkEventCallbackMsg. No value is used.
public enum AkCallbackType
{
}

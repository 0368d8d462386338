/// <summary>
/// Two sound states, On at 0 and Off at 1.
/// </summary>
public enum SoundState
{
    On,
    Off,
}

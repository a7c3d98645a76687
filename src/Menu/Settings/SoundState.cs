/*
 * Whether sound is on or off; On is the default value 0.
 */
namespace VallaTra.Menu.Settings
{
    public enum SoundState
    {
        On,
        Off
    }
}

namespace VallaTra.Data
{
    /// <summary>
    /// A part of the save file: Save copies the game's state in, Load copies it back out,
    /// LoadDefault sets the state of a fresh game.
    /// </summary>
    public interface ISavable
    {
        void Load();
        void LoadDefault();
        void Save();
    }
}

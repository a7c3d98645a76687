namespace VallaTra.Game
{
    /// <summary>
    /// Input state of a unit: written by PlayerInput, read by the unit and its animator.
    /// </summary>
    public interface IControlable
    {
        float Horizontal { get; set; }
        float Vertical { get; set; }
        bool Fly { get; set; }
        bool Jump { get; set; }
        bool Attack { get; set; }
    }
}

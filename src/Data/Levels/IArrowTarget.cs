using UnityEngine;

namespace VallaTra.Data.Levels
{
    /// <summary>
    /// A point the quest arrow can show the way to.
    /// </summary>
    public interface IArrowTarget
    {
        bool IsActive { get; set; }
        float DistDrawArrow { get; }
        Transform GetTransform();
    }
}

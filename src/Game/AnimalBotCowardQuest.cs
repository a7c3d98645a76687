/*
 * Quest coward bot that deactivates itself a frame after dying instead of returning to its pool.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class AnimalBotCowardQuest : AnimalBotCoward
    {
        protected override IEnumerator Death()
        {
            
            yield return null;
            gameObject.SetActive(false);
        }
    }
}

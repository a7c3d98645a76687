/*
 * A component whose score query returns zero in every case.
 */
using UnityEngine;
using VallaTra.Utils;

namespace VallaTra.Game
{
	public class ScoreCounter : MonoBehaviour
    {
        public int GetCurrentScores()
        {
            return 0;
        }
	}
}

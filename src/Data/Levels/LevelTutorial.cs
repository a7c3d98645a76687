/*
 * A tutorial level that subscribes to nothing, so its own code never calls LevelFinished; its info
 * text is empty and RefreshGameInfo is false.
 */
using UnityEngine;

using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Tutorial Data", menuName = "Data/Level Data/ Level Tutorial ", order = 1)]
    public class LevelTutorial : Level
    {

        GameState state;

        public override void Listen(GameState state)
        {
            
        }

        void OnTutorialFinished()
        {
        }

        public override void Unlisten()
        {
        }

        public override string GetLevelInfo()
        {
            return string.Empty;
        }

        public override bool RefreshGameInfo => false;
    }
}

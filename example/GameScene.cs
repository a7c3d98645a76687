// The "game" scene, built in code as the saved scene holds it.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class GameScene
    {
        public static void Create()
        {
            Obj("World");
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    // The "defuse" scene: the manager with its bars and result dialog on the canvas, and the defuse
    // game (its paper, bomb keypad and timer bar are furnished as its own parts).
    public static partial class Scenes
    {
        private static IEnumerable<GameObject> Defuse()
        {
            DefuseSceneManager manager = MiniGame<DefuseSceneManager>(Dialog.Type.GameResult, typeof(GameResultDialog));
            GameObject canvas = manager.transform.parent.gameObject;
            Set(manager, "defuseController", Child(canvas, "DefuseController", typeof(DefuseController)).GetComponent<DefuseController>());
            Furnish(canvas);
            return new[] { canvas };
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static IEnumerable<GameObject> Game()
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            GameObject manager = Child(canvas, "GameSceneManager", typeof(GameSceneManager), typeof(ScreenManager), typeof(DialogManager), typeof(MainMenuController), typeof(TutorialManager));
            return new[] { canvas };
        }
    }
}

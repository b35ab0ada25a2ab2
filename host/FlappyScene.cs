using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The "flappy" scene: the camera, the manager with its bars and result dialog on the canvas, and the
    // world the player flies through: box columns with a coin trigger in each gap, the ground, the
    // parallax layers. Sizes are in world units; the camera sees 10 units high.
    public static partial class Scenes
    {
        private const float Ground = -4f; // top of the ground, where the columns stand

        private static IEnumerable<GameObject> Flappy()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);
            FlappySceneManager manager = MiniGame<FlappySceneManager>(Dialog.Type.FlappyResult, typeof(FlappyResultDialog));
            GameObject canvas = manager.transform.parent.gameObject;
            GameObject world = new GameObject("World");
            FlappyController controller = Child(world, "FlappyController", typeof(FlappyController)).GetComponent<FlappyController>();
            Set(manager, "flappyController", controller);

            GameObject player = Child(world, "player", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(FlappyPlayer));
            Solid(player, new Vector2(0.6f, 0.6f), Vector2.zero, false);
            GameObject generator = Child(world, "BoxGenerator", typeof(BoxGenerator));
            Set(generator.GetComponent<BoxGenerator>(), "boxes", Enumerable.Range(0, 3).Select(i => Column(generator, "box" + i)).ToArray());

            Set(controller, "bg", Layer<RepeatedParalax>(world, "bg", 0f, 6f));
            Set(controller, "clouds", Layer<GeneratedParalax>(world, "clouds", 0f, 4f, 2f, 4.5f));
            RepeatedParalax ground = Layer<RepeatedParalax>(world, "ground", Ground - 0.5f, 4f);
            Solid(ground.gameObject, new Vector2(40f, 1f), Vector2.zero, false, "box");
            Set(controller, "ground", ground);
            Set(controller, "groundExtras", Layer<GeneratedParalax>(world, "groundExtras", Ground + 0.2f, 3f));
            Furnish(canvas);
            Furnish(world);
            return new[] { camera, canvas, world };
        }

        // A column: ten blocks 0.8 high, drawn up from their base (the "box" tag ends a run), and the
        // coin trigger that Box places in the gap.
        private static Box Column(GameObject generator, string name)
        {
            GameObject go = Child(generator, name, typeof(Box));
            go.transform.localPosition = new Vector3(0, Ground);
            Set(go.GetComponent<Box>(), "images", Enumerable.Range(0, 10)
                .Select(i => Solid(Child(go, "image" + i, typeof(SpriteRenderer)), new Vector2(1f, 0.8f), new Vector2(0, 0.4f), false, "box").transform).ToArray());
            Set(go.GetComponent<Box>(), "coin", Solid(Child(go, "coin", typeof(SpriteRenderer)), new Vector2(0.6f, 0.6f), Vector2.zero, true).transform);
            return go.GetComponent<Box>();
        }

        private static BoxCollider2D Solid(GameObject go, Vector2 size, Vector2 offset, bool trigger, string tag = "Untagged")
        {
            BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
            collider.size = size;
            collider.offset = offset;
            collider.isTrigger = trigger;
            go.tag = tag;
            return collider;
        }

        // A scrolling layer of three sprites spacing apart at height y; a generated one takes its
        // sprites at random and, given a height range, its heights too.
        private static T Layer<T>(GameObject world, string name, float y, float spacing, params float[] minMaxY) where T : Paralax
        {
            GameObject go = Child(world, name, typeof(T));
            go.transform.localPosition = new Vector3(0, y);
            T layer = go.GetComponent<T>();
            Set(layer, "transforms", Enumerable.Range(0, 3).Select(i => Child(go, name + i, typeof(SpriteRenderer)).transform).ToArray());
            Set(layer, "spacingX", spacing);
            if (layer is GeneratedParalax)
            {
                Set(layer, "sprites", Sprites(name, 3));
                Set(layer, "minMaxY", minMaxY);
            }
            return layer;
        }

        // A mini-game's canvas: its scene manager, the money and chips bars, the floating texts and
        // the dialog manager holding the game's result dialog and the info dialog (no video to show);
        // returns the manager.
        private static T MiniGame<T>(Dialog.Type type, Type dialog) where T : Component
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            canvas.AddComponent<GraphicRaycaster>();
            foreach (Type part in new[] { typeof(MoneyController), typeof(CoinsController), typeof(ClicksTextController) })
            {
                Child(canvas, part.Name, part);
            }
            DialogManager dialogs = (DialogManager)CanvasChild(canvas, typeof(DialogManager));
            Set(dialogs, "dialogs", new[] { (type, dialog), (Dialog.Type.InfoDialog, typeof(InfoDialog)) }
                .Select(d => With(CanvasChild(dialogs.gameObject, d.Item2), "currType", d.Item1)).Cast<Dialog>().ToArray());
            return Child(canvas, typeof(T).Name, typeof(T)).GetComponent<T>();
        }
    }
}

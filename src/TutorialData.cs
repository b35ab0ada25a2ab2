/*
 * Serializable configuration for tutorials: a typed, ordered list of steps, each with a step type
 * and dialog, arrow and multi-click settings read according to that type.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Tutorial {
    public TutorialManager.TutorialType type;
    public List<TutorialStep> steps;
}

[System.Serializable]
public class TutorialStep {
    public enum Type { Dialog, Click, Multiclick, Custom };
    public Type type;
    public TutorialDialogData dialogData;
    public TutorialArrowData arrowData;
    public TutorialMultiClickData multiclickData;
}

[System.Serializable]
public class TutorialDialogData {
    public string textKey;
    public Vector2 size;
    public Vector2 anchoredPos;
}

[System.Serializable]
public class TutorialArrowData {
    public GameObject targetObject;
    /// <summary>
    /// Offsets are percentages of the target's RectTransform size, added to its position when the
    /// arrow is placed.
    /// </summary>
    public float arrowOffsetX;
    public float arrowOffsetY;
    public float arrowRotation;
}

[System.Serializable]
public class TutorialMultiClickData {
    public GameObject targetObject;
    public int targetClickCount;
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store these lists as fields on other objects.
/// </summary>
[Serializable]
public class SceneGroup
{
    public List<GameObject> sceneSegments; // Все сцены внутри комнаты сортируются и записываются сюда
}

[Serializable]
public class TimerGroup
{
    public List<float> segmentTimers;
}

/*
 * Radial tool picker. ShowWheel activates the object, gathers every tool type that ToolTypes
 * reports available, sets the sector count to that number and lays out one sprite icon per tool.
 * Each frame, Update turns the cursor's angle around the wheel into a sector index and passes the
 * sector count and the selection to the wheel material. Sectors, icons and availableTools share
 * one order, counterclockwise from the positive x axis, so GetSelectedTool reads the tool under
 * the cursor by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionWheel : MonoBehaviour
{
    [Range(1, 7)]
    public int sectorCount = 4;
    [SerializeField] private float minRadius = 0.5f;
    [SerializeField] private List<Sprite> toolSprites = new List<Sprite>();
    [SerializeField] private float toolDistance = 1.5f;
    public List<ToolTypes.ToolType> availableTools;

    private List<GameObject> spawnedIcons = new List<GameObject>();
    public int selectedSector;
    public SpriteRenderer spriteRenderer;
    public Material wheelMaterial;
    
    private static readonly int SectorCountID = Shader.PropertyToID("_SectorCount");
    private static readonly int SelectedSectorID = Shader.PropertyToID("_SelectedSector");

    void Start()
    {
    }
    private void Update()
    {
        selectedSector = GetSelectedSector();
        wheelMaterial.SetFloat(SectorCountID, sectorCount);
        wheelMaterial.SetFloat(SelectedSectorID, selectedSector);
    }

    public void ShowWheel()
    {
        gameObject.SetActive(true);
        availableTools = new List<ToolTypes.ToolType>();
        foreach (ToolTypes.ToolType t in System.Enum.GetValues(typeof(ToolTypes.ToolType)))
        {
            if (ToolTypes.IsToolTypeAvailable(t, true))
            {
                availableTools.Add(t);
            }
        }
        // The count drives both the icon layout and the cursor sector maths, so both use the same
        // angle step.
        sectorCount = availableTools.Count;
        SetupToolIcons();
    }

    public ToolTypes.ToolType GetSelectedTool()
    {
        return availableTools[selectedSector];
    }

    private void SetupToolIcons()
    {
        // Icons from an earlier call are destroyed first, so showing the wheel again does not
        // stack duplicates.
        foreach (GameObject icon in spawnedIcons)
        {
            if (icon != null)
            {
                Destroy(icon);
            }
        }
        spawnedIcons.Clear();
        List<Sprite> sprites = GameManager.spriteCollections?.toolSprites;
        if (sprites == null || sprites.Count == 0) return;

        if (availableTools == null || availableTools.Count == 0) return;

        float angleStep = 360f / sectorCount;
        int toolCount = availableTools.Count;
        for (int i = 0; i < toolCount; i++)
        {
            int toolIndex = (int)availableTools[i];
            // A tool whose enum value has no sprite at that index gets no icon but still keeps its
            // sector.
            if (toolIndex >= sprites.Count || sprites[toolIndex] == null) continue;
            // Each icon sits in the middle of its sector: with 4 sectors the step is 90 degrees,
            // so the tool at index 1 lands at 90 + 45 = 135 degrees.
            float angle = (i * angleStep + angleStep / 2) * Mathf.Deg2Rad;

            Vector3 pos = new Vector3(
                Mathf.Cos(angle) * toolDistance,
                Mathf.Sin(angle) * toolDistance,
                -0.1f
            );

            GameObject toolObj = new GameObject($"Tool_{availableTools[i]}");
            toolObj.transform.SetParent(transform);
            toolObj.transform.localPosition = pos;
            // The enlarged scale reflects the selection at the moment the icons are built; Update
            // does not rescale them.
            toolObj.transform.localScale = (selectedSector == i) ? Vector3.one * 1.2f : Vector3.one;

            var sr = toolObj.AddComponent<SpriteRenderer>();
            sr.sprite = sprites[toolIndex];
            sr.sortingLayerID = spriteRenderer.sortingLayerID;
            sr.sortingOrder = spriteRenderer.sortingOrder+1;
            spawnedIcons.Add(toolObj);
        }
    }

    private int GetSelectedSector()
    {
        // Returns -1, meaning no selection, when there is no cursor controller or the cursor is
        // inside minRadius.
        if ((RG.gm?.cursorController) == null) return -1;
 
        Vector3 cursorWorld = RG.gm.cursorController.transform.position;
        cursorWorld.z = 0;
        Vector2 toCursor = cursorWorld - transform.position;
        float distance = toCursor.magnitude;

        if (distance < minRadius) return -1;

        float angle = Mathf.Atan2(toCursor.y, toCursor.x) * Mathf.Rad2Deg;
        // Atan2 yields -180 to 180 degrees, and shifting negatives by 360 gives 0 to 360; for
        // example, -90 becomes 270, which is sector 3 when there are 4 sectors of 90.
        if (angle < 0) angle += 360;

        float sectorAngle = 360f / sectorCount;
        // The modulo folds an angle that rounds to exactly 360 back into sector 0.
        return Mathf.FloorToInt(angle / sectorAngle) % sectorCount;
    }
}

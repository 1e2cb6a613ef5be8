/*
 * Shows a row of pickable items in a horizontal band and tracks which item the cursor is over.
 * Each frame Update turns the cursor position into a sector index. It raises the hovered item, and
 * a click calls OnClick on that item, sends it away and removes it. UpdatePositions spreads the
 * items evenly along the panel width. UpdateLayersAndMovements sets the selected item's layer,
 * height and rotation, then does the same for the rest, ordered by their distance from it. Items
 * are cast to IPickerItem, and calls are skipped for items that don't implement it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class ItemPicker : MonoBehaviour
{
    public List<MonoBehaviour> items;
    [FormerlySerializedAs("mousePosition")] public Vector3 relativeMousePosition;

    /// <summary>
    /// -1 means that no item is hovered. Otherwise this is an index into items.
    /// </summary>
    public int selectedSector = -1;

    [Tooltip("Ширина прямоугольника панельки")] public float itemPickerPanelWidth = 100f;

    [Tooltip("Половина зоны предмета")] public float halfItemSize = 26f;
    public float itemPickerPanelY;
    public float itemPickerPanelYSelected;
    public float yThreshold;

    public bool isLocked;
    public bool isCursorOnPanel;

    public Vector3 offsetOnDestroying = new Vector3(-1f, -150f);

    public bool isOnInitState;

    public int stepForZ;
    public int sumForZ;

    public bool enableRotation;

    public bool straightOrder;

    public bool doNotMoveDownNotSelected;

    public bool useLocalPositionForUpdates;

    public System.Action clickOutOfPosition;
    public System.Action<bool> onCursorHoverItemPicker;

    private void Start()
    {
        if (items == null)
            items = new List<MonoBehaviour>();

        UpdatePositions();
    }

    void Update()
    {
        //костылик эдакий, чтобы из инвентаря в хоум рум не бегали зверьки
        if ((GameManager.instance.currentGameScene == GameManager.GameScene.TheHomeRoomScene &&
             GameManager.hrManager.isHomeRoomMenuOpened) ||
            ((GameManager.instance.currentGameScene == GameManager.GameScene.LevelGameplayScene &&
              RG.gm.levelManager.isMenuOpened) || GameManager.isTransactionBlock))
            return;

        if (GameManager.instance.currentGameScene == GameManager.GameScene.TheHomeRoomScene)
        {
            if (RG.gm.homeRoomManager.isAnimationPlayedWithLock || RG.gm.homeRoomManager.isGachaPurchasing)
                return;
        }

        relativeMousePosition = RG.gm.cursorController.transform.position - transform.position;
        relativeMousePosition.z = 0;

        // Nothing is done while the picker is locked or while the cursor sits exactly on the
        // picker's origin.
        if (isLocked || relativeMousePosition == Vector3.zero)
            return;

        // The hover zone reaches a quarter item size past each end of the panel. With width 100
        // and halfItemSize 26 it runs from -63 to 63.
        float zoneXStart = -(itemPickerPanelWidth * 0.5f) - halfItemSize * 0.5f;
        float zoneXEnd = (itemPickerPanelWidth * 0.5f) + halfItemSize * 0.5f;

        if (relativeMousePosition.y > yThreshold || relativeMousePosition.x < zoneXStart ||
            relativeMousePosition.x >= zoneXEnd || items.Count == 0)
        {
            SetIsOnCursorPanel(false);

            // Leaving the zone clears the selection. Items go back to their base slots, and only
            // their layers and rotations are refreshed.
            if (selectedSector > -1)
            {
                selectedSector = -1;
                UpdatePositions();
                UpdateLayersAndMovements(true);
            }

            if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Action, false))
            {
                clickOutOfPosition?.Invoke();
            }
        }
        else
        {
            SetIsOnCursorPanel(true);

            float step = 1f / items.Count;
            // With the zone from -63 to 63 and 3 items, x 10 gives (73 / 126) / 0.333 = 1.74, so
            // this picks sector 1. The right edge is excluded, so the index stays below
            // items.Count.
            int hoveredSector = Mathf.FloorToInt((relativeMousePosition.x - zoneXStart) /
                                              (zoneXEnd - zoneXStart) /
                                              step);
            


            if (selectedSector != hoveredSector)
            {
                selectedSector = hoveredSector;
                UpdateLayersAndMovements();
            }

            if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Action, false))
            {
                (items[hoveredSector] as IPickerItem)?.OnClick();

                //фикс работы с кнопкой фонариком, когда вся машинерия удалена после отключения основной панели
                if (gameObject.activeInHierarchy)
                {
                    // StartCoroutine can't run on an inactive object, so the removal is skipped
                    // too when the picker has been deactivated by the click. After the removal
                    // selectedSector may point past the end. UpdateLayersAndMovements clamps it.
                    StartCoroutine(destroyAfterWhile(items[hoveredSector]));
                    items.RemoveAt(hoveredSector);
                    UpdatePositions();
                }
            }
        }
    }

    /// <summary>
    /// Returns the world centre of the selected sector, 15 units below yThreshold. With the zone of
    /// 126 split into 3 sectors, sector 1 is at -63 + 42 + 21 = 0 on x.
    /// </summary>
    public Vector2 GetSelectedItemPosition()
    {
        if (selectedSector == -1)
            return Vector2.zero;

        float xStart = -(itemPickerPanelWidth * 0.5f) - halfItemSize * 0.5f;
        float zone = ((itemPickerPanelWidth * 0.5f) + halfItemSize * 0.5f - xStart) / items.Count;
        return new Vector2(xStart + selectedSector * zone + zone * 0.5f, yThreshold - 15) + (Vector2)transform.position;
    }

    /// <summary>
    /// The event fires only when the value actually changes.
    /// </summary>
    private void SetIsOnCursorPanel(bool value)
    {
        if (isCursorOnPanel == value)
            return;

        isCursorOnPanel = value;
        onCursorHoverItemPicker?.Invoke(value);
    }

    public void AddItem(MonoBehaviour monoBehaviour)
    {
        items.Add(monoBehaviour);
        UpdatePositions();
        UpdateLayersAndMovements(true);
    }

    public void CleanItems()
    {
        items.ForEach(item => { Destroy(item.gameObject); });
        items = new List<MonoBehaviour>();
        UpdatePositions();
    }

    /// <summary>
    /// The selected item gets the top layer, items.Count + 1, and is lifted by
    /// itemPickerPanelYSelected. The loop then visits the items to its left from nearest to
    /// farthest, then the items to its right from nearest outward. With 4 items and sector 1
    /// selected, it visits 0, 2 and 3 and, without straightOrder, gives them orders 2, 1 and 0.
    /// With no selection it walks from the last item down to the first.
    /// </summary>
    public void UpdateLayersAndMovements(bool noMovements = false)
    {
        // Keeps the index valid after removals. With an empty list it becomes -1.
        if (selectedSector >= items.Count)
        {
            selectedSector = items.Count - 1;
        }

        if (selectedSector != -1)
        {
            (items[selectedSector] as IPickerItem)?.SetItemLayerOrder(items.Count + 1);
            (items[selectedSector] as IPickerItem)?.MoveToPositionFromCurrent(
                new Vector3(-1, transform.position.y + itemPickerPanelY + itemPickerPanelYSelected));
            
            if (enableRotation)
            {
                (items[selectedSector] as IPickerItem)?.SetRotation(Vector3.zero);
                (items[selectedSector] as IPickerItem)?.OverrideZ(items.Count + 2, stepForZ, sumForZ);
            }
        }

        int leftItemsToSort = selectedSector == -1 ? items.Count : items.Count - 1;
        int k = selectedSector == -1 ? items.Count : selectedSector;
        while (leftItemsToSort > 0)
        {
            leftItemsToSort--;

            if (k <= selectedSector && k > 0 || selectedSector == -1)
                k--;
            else if (k <= 0)
                k = selectedSector + 1;
            else
                k++;

            (items[k] as IPickerItem)?.SetItemLayerOrder(straightOrder ? k + 1 : leftItemsToSort);

            if (!noMovements)
            {
                // Each unselected item drops by its distance in slots from the selected one,
                // unless doNotMoveDownNotSelected is set.
                float souldBeY = transform.position.y + itemPickerPanelY +
                                 (doNotMoveDownNotSelected ? 0 : -Mathf.Abs(selectedSector - k));
                (items[k] as IPickerItem)?.MoveToPositionFromCurrent(new Vector3(-1, souldBeY));
            }

            if (enableRotation)
            {
                (items[k] as IPickerItem)?.SetRotation(new Vector3(0, -40f));
                (items[k] as IPickerItem)?.OverrideZ(k + 1, stepForZ, sumForZ);
            }
        }
    }

    /// <summary>
    /// Places item i at -width/2 + i * width/(n - 1), so the first and last items sit at the panel
    /// edges. A single item goes to the centre. For 2 items, width 100 gives x -15 and 35.
    /// </summary>
    private void UpdatePositions()
    {
        for (int i = 0; i < items.Count; i++)
        {
            float itemsLenght = items.Count == 1 ? 0 : itemPickerPanelWidth / (items.Count - 1);
            itemsLenght = items.Count == 2 ? itemsLenght * 0.5f : itemsLenght; // мне стыдно за это

            float offset = items.Count == 1 ? 0 : itemPickerPanelWidth * 0.5f;
            offset = items.Count == 2 ? offset * 0.3f : offset; // мне стыдно за это

             (items[i] as IPickerItem)?.MoveToPositionFromCurrent((useLocalPositionForUpdates
                 ? transform.localPosition
                 : transform.position) +
                                                                  new Vector3(-offset + itemsLenght * i,
                                                                      itemPickerPanelY), false);
        }
    }

    /// <summary>
    /// Sends the removed item to offsetOnDestroying relative to the picker and destroys it one
    /// second later.
    /// </summary>
    private IEnumerator destroyAfterWhile(MonoBehaviour item)
    {
        (item as IPickerItem)?.MoveToPositionFromCurrent(transform.position + offsetOnDestroying, false);
        yield return new WaitForSeconds(1f);
        Destroy(item.gameObject);
    }
}

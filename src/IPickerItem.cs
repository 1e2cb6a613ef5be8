/*
 * A picker's item must react to clicks, take a sort order, move, rotate and override its z.
 */
using UnityEngine;

public interface IPickerItem
{
    void OnClick();
    void SetItemLayerOrder(int order);
    void MoveToPositionFromCurrent(Vector3 pos, bool ignoreX = true);
    void SetRotation(Vector3 rotation);
    void OverrideZ(int order, int step, int sum);
}

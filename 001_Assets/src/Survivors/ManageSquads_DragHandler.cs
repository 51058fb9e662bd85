/*
 * Handles drag and drop between squad grid slots, with one instance on each slot. Begin drag shows
 * a floating copy of the soldier, empties this slot and numbers the sibling slots. During the
 * drag, the copy follows the pointer and an occupied slot under it previews a swap. A remove
 * marker appears when the pointer leaves grid_bounds. End drag restores the visuals and passes the
 * drag and drop indices, or a removal, to whichever squad or loadout dialog is open. The three
 * callbacks share dragGridSquareIndex, dropGridSquareIndex, gridObjects and the swap-preview
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SQUAD;
using GAME;
using UnityEngine.EventSystems;

public class ManageSquads_DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
  /// <summary>
  /// A shared floating visual. It needs a "profile" child and may have "remove" and "img_class"
  /// children.
  /// </summary>
  public GameObject itemBeingDragged;

  /// <summary>
  /// Position among the sibling slots that carry this component, not the raw sibling index.
  /// </summary>
  private int                 dragGridSquareIndex = -1;
  /// <summary>
  /// Reset on every OnDrag and stays -1 when the pointer is over no slot. OnEndDrag uses that -1 to
  /// choose between a drop and a possible removal.
  /// </summary>
  private int                 dropGridSquareIndex = -1;
  private Vector3             startPosition;
  private Vector3             offsetFromMouse;
  private List<GameObject>    gridObjects;
  private List<RaycastResult> raycastResults;
  /// <summary>
  /// The slot currently previewed as the swap target, at most one at a time. swapTexture keeps that
  /// slot's original portrait so it can be restored.
  /// </summary>
  private GameObject          swapObj;
  private Texture             swapTexture;

  //---------------------------------------------------
  private void Start() {
    gridObjects = new List<GameObject>();
    raycastResults = new List<RaycastResult>();
  }

  //---------------------------------------------------
  public void OnBeginDrag(PointerEventData eventData) {
    // Calculate the offset
    Vector3 mousePos = Input.mousePosition;
    // The camera is found by name on every call, so a scene object named "UI Camera" must exist.
    Vector3 worldPos = GameObject.Find("UI Camera").GetComponent<Camera>().ScreenToWorldPoint(mousePos);
    // Example: slot at (2,1) and pointer at (2.3,0.8) give an offset of (-0.3,0.2). OnDrag adds it
    // back, so the copy keeps the grab point under the pointer.
    offsetFromMouse = this.transform.position - worldPos;
    offsetFromMouse.z = 0f; // Because we're 2D only

    // Cache the start
    startPosition = itemBeingDragged.transform.position;

    // Modify the dragged data for the front end
    itemBeingDragged.transform.position = transform.position;
    // Copies the portrait of this slot onto the floating copy.
    itemBeingDragged.transform.FindChild("profile").GetComponent<RawImage>().texture = transform.FindChild("soldier/profile").GetComponent<RawImage>().texture;
    Transform remove = itemBeingDragged.transform.FindChild("remove");
    if(remove != null) {
      remove.gameObject.SetActive(false);
    }

    // Toggle the active objects
    itemBeingDragged.SetActive(true);
    // This slot shows its empty state while its soldier is being dragged.
    transform.FindChild("empty").gameObject.SetActive(true);
    transform.FindChild("soldier").gameObject.SetActive(false);

    // Calculate the drag index
    int count = 0;
    gridObjects.Clear();
    // Example: siblings A, a label without the handler, B, C. Dragging C gives index 2, because
    // the label is skipped. gridObjects is built in the same order, so its indices match.
    foreach(Transform t in transform.parent) {
      ManageSquads_DragHandler mdh = t.GetComponent<ManageSquads_DragHandler>();
      if(mdh != null) {
        if(t == transform) {
          dragGridSquareIndex = count;
        }
        gridObjects.Add(t.gameObject);
        count++;
      }
    }

    NkSoldierInfo soldierInfo = GetSoldierInfoByIndex(dragGridSquareIndex);
    string classCode = soldierInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
    Transform imgClass = itemBeingDragged.transform.FindChild("img_class");
    if(imgClass != null) {
      imgClass.GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);
    }
  }

  //---------------------------------------------------
  public void OnDrag(PointerEventData eventData) {
    // Cleared each frame so a slot the pointer has left is not kept as the target.
    dropGridSquareIndex = -1;

    // Update position
    Vector3 mousePos = Input.mousePosition;
    Vector3 worldPos = GameObject.Find("UI Camera").GetComponent<Camera>().ScreenToWorldPoint(mousePos);
    Vector3 newWorldPos = new Vector3(worldPos.x, worldPos.y, itemBeingDragged.transform.position.z);
    itemBeingDragged.transform.position = offsetFromMouse + newWorldPos;

    // Check if it's still over the same tile
    EventSystem.current.RaycastAll(eventData, raycastResults);
    // Hovering over this slot counts as dropping onto itself.
    if(DidHit(raycastResults, gameObject)) {
      dropGridSquareIndex = dragGridSquareIndex;
      gameObject.transform.FindChild("empty/add").gameObject.SetActive(false);
    }
    else {
      gameObject.transform.FindChild("empty/add").gameObject.SetActive(true);
    }

    // Swap
    for(int i = 0; i < gridObjects.Count; i++) {
      GameObject go = gridObjects[i];
      if(go == gameObject) {
        continue;
      }

      Transform empty = go.transform.FindChild("empty");
      Transform emptyAdd = go.transform.FindChild("empty/add");
      Transform soldier = go.transform.FindChild("soldier");

      if(DidHit(raycastResults, go)) {
        dropGridSquareIndex = i;

        // A swap preview starts only when the target shows a soldier and no preview is active. A
        // second occupied slot hovered meanwhile only hides its add marker. The preview empties
        // the target and shows its soldier and class icon in this slot.
        if((go.transform.FindChild("soldier").gameObject.activeSelf) && (swapObj == null)) {
          swapObj = go;
          swapTexture = go.transform.FindChild("soldier/profile").GetComponent<RawImage>().texture;

          empty.gameObject.SetActive(true);
          emptyAdd.gameObject.SetActive(false);
          soldier.gameObject.SetActive(false);

          transform.FindChild("empty").gameObject.SetActive(false);
          transform.FindChild("soldier").gameObject.SetActive(true);
          transform.FindChild("soldier/profile").GetComponent<RawImage>().texture = go.transform.FindChild("soldier/profile").GetComponent<RawImage>().texture;

          NkSoldierInfo soldierInfo = GetSoldierInfoByIndex(dropGridSquareIndex);
          string classCode = soldierInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
          transform.FindChild("soldier/img_class").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);
        }
        else {
          emptyAdd.gameObject.SetActive(false);
        }
      }
      else {
        // Leaving the previewed slot undoes the preview. The target gets swapTexture back and this
        // slot returns to empty, with the dragged portrait restored.
        if((go.transform.FindChild("empty").gameObject.activeSelf) && (go == swapObj)) {
          go.transform.FindChild("empty").gameObject.SetActive(false);
          go.transform.FindChild("soldier").gameObject.SetActive(true);
          go.transform.FindChild("soldier/profile").GetComponent<RawImage>().texture = swapTexture;

          transform.FindChild("empty").gameObject.SetActive(true);
          transform.FindChild("soldier").gameObject.SetActive(false);
          transform.FindChild("soldier/profile").GetComponent<RawImage>().texture = itemBeingDragged.transform.FindChild("profile").GetComponent<RawImage>().texture;

          NkSoldierInfo soldierInfo = GetSoldierInfoByIndex(dragGridSquareIndex);
          string classCode = soldierInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
          transform.FindChild("soldier/img_class").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);

          swapTexture = null;
          swapObj = null;
        }
        else if(emptyAdd != null) {
          emptyAdd.gameObject.SetActive(true);
        }
      }
    }

    // Check for last remaining squad bounds check
    Transform gridBounds = transform.parent.FindChild("grid_bounds");
    if(gridBounds != null) {
      bool onGrid = DidHit(raycastResults, gridBounds.gameObject);
      itemBeingDragged.transform.FindChild("remove").gameObject.SetActive(!onGrid);
    }

    // The list is reused across frames and emptied after each use.
    raycastResults.Clear();
  }

  //---------------------------------------------------
  public void OnEndDrag(PointerEventData eventData) {
    // Clear the swap data
    swapTexture = null;
    swapObj = null;

    // Reset the drag position
    itemBeingDragged.transform.position = startPosition;

    // Toggle the active objects
    itemBeingDragged.SetActive(false);
    transform.FindChild("empty").gameObject.SetActive(false);
    transform.FindChild("soldier").gameObject.SetActive(true);

    // The value from the last OnDrag. Releasing over the slot the drag started from passes equal
    // drag and drop indices.
    if(dropGridSquareIndex >= 0) {
      // Both dialogs are checked independently, so if both are open, both receive the drop.
      ManageSquadsDlg_UGUI msd = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
      if(msd != null) {
        msd.DoDragAndDrop(dragGridSquareIndex, dropGridSquareIndex);
      }

      BattleLoadoutDlg_UGUI bl = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
      if(bl != null) {
        bl.DoDragAndDrop(dragGridSquareIndex, dropGridSquareIndex);
      }
    }
    else {
      // If no valid index, check the last remaining "needed" bounds for release
      Transform gridBounds = transform.parent.FindChild("grid_bounds");
      if(gridBounds != null) {
        EventSystem.current.RaycastAll(eventData, raycastResults);
        bool onGrid = DidHit(raycastResults, gridBounds.gameObject);
        if(onGrid == false) {
          ManageSquadsDlg_UGUI msd = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
          if(msd != null) {
            msd.DoDragRemove(dragGridSquareIndex);
          }

          BattleLoadoutDlg_UGUI bl = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
          if(bl != null) {
            bl.DoDragRemove(dragGridSquareIndex);
          }
        }
        raycastResults.Clear();
      }
    }
  }

  //---------------------------------------------------
  private bool DidHit(List<RaycastResult> raycastResults, GameObject obj) {
    // Walks up the parents of each hit, so hitting a child such as "soldier/profile" counts as
    // hitting the slot that contains it.
    for(int i = 0; i < raycastResults.Count; i++) {
      RaycastResult result = raycastResults[i];

      Transform transform = result.gameObject.transform;
      while(transform != null) {
        if(transform.gameObject == obj) {
          return true;
        }
        transform = transform.transform.parent;
      }
    }

    return false;
  }

  //---------------------------------------------------
  private NkSoldierInfo GetSoldierInfoByIndex(int index) {
    // The squad dialog is used first, the loadout dialog only when the squad dialog is not open,
    // and null is returned when neither is open.
    ManageSquadsDlg_UGUI msd = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
    if(msd != null) {
      return msd.GetSolInfoFromIndex(index);
    }

    BattleLoadoutDlg_UGUI bl = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
    if(bl != null) {
      return bl.GetSolInfoFromIndex(index);
    }

    return null;
  }
}

using UnityForms;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class handles showing character shard notifications.
/// It ensures these notifications display and wait for user input
/// before displaying the next notification.
/// </summary>
public class CharacterShardNotificationManager : NrTSingleton<CharacterShardNotificationManager>
{
	#region Fields

	/// <summary>
	/// Queue of shard notifications waiting to be displayed.
	/// </summary>
	private Queue<CharacterShardInfo> m_characterShardQueue;

  /// <summary>
  /// The current pop up object.
  /// </summary>
  private CharacterShardsObtainedDlg_UGUI m_shardPopUp;
  
  /// <summary>
  /// Flag that specifies if this notification manager is paused.
  /// </summary>
  private bool m_paused;
  
	#endregion

  #region Constructor

  /// <summary>
  /// Default constructor that instantiates the queue and sets the pop up object to null.
  /// </summary>
	private CharacterShardNotificationManager()
	{
		m_characterShardQueue = new Queue<CharacterShardInfo>();
    m_shardPopUp = null;
    m_paused = false;
	}
	
	#endregion

  #region Public Methods

  /// <summary>
  /// Used to display the shard notification. If one is already displayed,
  /// queue this one up until the current one is finished.
  /// </summary>
  /// <param name="characterId">The character the player just obtained shards for.</param>
  /// <param name="prevShardCount">The shard count before the award.</param>
  /// <param name="newShardCount">The shard count after the award.</param>
  /// <param name="shardCount">The number of shards awarded.</param>
	public void DisplayCharacterShardNotification(int characterId, int prevShardCount, int newShardCount, int shardCount)
	{
    CharacterShardInfo _info;
    _info.m_characterId = characterId;
    _info.m_prevShardCount = prevShardCount;
    _info.m_newShardCount = newShardCount;
    _info.m_shardCount = shardCount;
    m_characterShardQueue.Enqueue(_info);
    
    // The head of the queue is the notification on screen. Only the first item enqueued starts a
    // display, and later ones wait for FinishDisplayingShardNotification. While paused, items only
    // queue until Resume(true).
    if (m_characterShardQueue.Count == 1 && !m_paused)
    {
      TriggerNotificationForSpecifiedCharacter(_info);
    }
	}
	
  /// <summary>
  /// Called to mark the end of a character shard award sequence. Should
  /// be called once the user has acknowledged the notification.
  /// 
  /// If there are more notifications waiting to be displayed, this function will
  /// trigger the display of the next character shard notification, otherwise
  /// it will close the character shard acquisition notification dialog and
  /// return to the caller.
  /// </summary>
  /// <returns>True if there are no more notifications to display, false otherwise.</returns>
	public bool FinishDisplayingShardNotification()
	{
		//Remove the displayed shard from the queue.
		if (m_characterShardQueue.Count > 0)
		{
		  // Removes the head that was on display. The guard keeps extra calls on an empty queue
		  // harmless.
		  m_characterShardQueue.Dequeue();
		}
		
    //See if there are others waiting for us...
		if (m_characterShardQueue.Count > 0)
		{
	    // Only one popup is held at a time, so the current one is closed before the next is
	    // loaded.
	    if (m_shardPopUp != null)
	    {
	      m_shardPopUp.Close();
        m_shardPopUp = null;
	    }
      // When paused with items left, this falls through to close the popup and return true, while
      // the queue still holds items for Resume(true).
      if (!m_paused)
      {
        TriggerNotificationForSpecifiedCharacter(m_characterShardQueue.Peek());
        return false;
      }
		}

    //Nothing left, clean up and return to caller.
    if (m_shardPopUp != null)
    {
      m_shardPopUp.Close();
      m_shardPopUp = null;
    }

    return true;
	}
    
  /// <summary>
  /// Closes the shard notification popup regardless of how many are waiting to display.
  /// </summary>
  public void CloseAllShardNotifications()
  {
    if (m_shardPopUp != null)
    {
      // The queue is cleared only when a popup is open. With none open, waiting items stay queued.
      m_characterShardQueue.Clear();
      m_shardPopUp.Close();
    }
  }

  #endregion

  #region Private Methods

  /// <summary>
  /// Populates the shard notification dialog with shard reward
  /// information, then triggers it to display.
  /// </summary>
  /// <param name="shardInfo">The information about the character
  /// the player just obtained shards for.</param>
	private void TriggerNotificationForSpecifiedCharacter(CharacterShardInfo shardInfo)
	{
    m_shardPopUp = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHARACTER_SHARDS_OBTAINED_DLG) as CharacterShardsObtainedDlg_UGUI;
    
    // If the form fails to load, the item stays at the head and m_shardPopUp stays null, so a
    // later Resume(true) tries it again.
    if (m_shardPopUp == null)
    {
      //ack. nothing to do about it now... dont do anything.
      return;
    }
    
    int prevShardCount = shardInfo.m_prevShardCount;
    int newShardCount = shardInfo.m_newShardCount;
    
    // For an award, counts come from the soldier's current shards and not from the values passed
    // in. For example, 15 owned with an award of 5 shows 10 to 15. With no soldier info, it shows
    // minus the award to 0.
    if (shardInfo.m_shardCount > 0)
    {
      NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
      NkSoldierInfo soldierInfo = userInfo.GetSoldierInfoFromCharKind(shardInfo.m_characterId);
      int _shardCount = 0;
      if (soldierInfo != null)
      {
        _shardCount = soldierInfo.GetShards();
      }
      newShardCount = _shardCount;
      prevShardCount = newShardCount - shardInfo.m_shardCount;
    }
    
    //Tell the popup which info it should be displaying
    m_shardPopUp.SetCharacterInfo(shardInfo.m_characterId, prevShardCount, newShardCount);
	}

  /// <summary>
  /// Resumes the shard notification display. Should only be called if this notification
  /// has been paused before.
  /// </summary>
  public void Resume(bool resume)
  {
    // False closes the popup but keeps the queue. True shows the head only when no popup is held.
    if (!resume)
    {
      if (m_shardPopUp != null)
      {
        m_shardPopUp.Close();
        m_shardPopUp = null;
      }
      m_paused = true;
    }
    else
    {
      m_paused = false;
      if (m_shardPopUp == null && m_characterShardQueue.Count > 0)
      {
        TriggerNotificationForSpecifiedCharacter(m_characterShardQueue.Peek());    
      }
    }
  }

  #endregion
}

/*
 * Switches music between level ambience and CD tracks and runs the CD picker. PlayLevelAmbience
 * records the ambience track and plays it only when no CD is active. PlayCd starts a disc and logs
 * it among played discs. Update falls back to ambience once a CD track stops. EnableCdPicker fills
 * and sizes the picker. It closes on a click outside or, when the only disc is played, after a
 * short delay. BonusType.StickerEgg in currentCdTrackBonusType means "no CD".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class MusicPlayer : MonoBehaviour
{

	/// <summary>
	/// True while a CD track, not the ambience, is what should be playing.
	/// </summary>
	public bool isCdPlayer;
	public MusicTrackTypes.MusicTrackType currentAmbienceTrack;
	public BonusType currentCdTrackBonusType;
	public ItemPicker itemPickerForCds;
	public GameObject cdForPickerPrefab;
	
	public List<BonusType> availableCdDisc;
 
	void Start()
	{
		availableCdDisc = new List<BonusType>();
		// Subscribed once here; a click outside the picker closes it.
		itemPickerForCds.clickOutOfPosition += OnCdPickerClickOutOfPosition;
	}
	
	
	public void PlayLevelAmbience( MusicTrackTypes.MusicTrackType musicTrackType )
	{
		currentAmbienceTrack = musicTrackType;
		if( !isCdPlayer  )
		{
			RG.sound.PlayMusic(musicTrackType);
			
			currentCdTrackBonusType = BonusType.StickerEgg;
		}
	}


	public void AddCd( BonusType bonusType )
	{
		// AddCd can be called before Start has created the list.
		availableCdDisc ??= new List<BonusType>();
		availableCdDisc.Add(bonusType);
	}

	public void ResetMusicPlayer()
	{

		itemPickerForCds.CleanItems();
		availableCdDisc = new List<BonusType>();
	}
	
	public void PlayCd( BonusType bonusType, bool playOnly = false )
	{
		// If the picker is open and a disc was already playing, that disc goes back into the
		// picker. Otherwise, if it is the only disc, the picker locks and closes after 1.1 s.
		if( itemPickerForCds.gameObject.activeSelf && currentCdTrackBonusType != BonusType.StickerEgg ) 
		{
			
			AddCdToPicker(currentCdTrackBonusType);
		}
		else
		if ( itemPickerForCds.gameObject.activeSelf && availableCdDisc.Count == 1 ) 
		{
			
			itemPickerForCds.isLocked = true;
			StartCoroutine(closePickerForAWhile());
		}
		
		


		MusicTrackTypes.MusicTrackType mt = GetMusicByBonus(bonusType);
		isCdPlayer = true;
		currentCdTrackBonusType = bonusType;
		RG.sound.PlayMusic(mt);
		// Played discs are stored as distinct ints. Each newly added disc from the fifth on
		// requests the PLAY_5_CDS achievement again.
		if( !RG.data.css.playedCds.Contains((int) bonusType) )
		{
			RG.data.css.playedCds.Add((int) bonusType); 
			if( RG.data.css.playedCds.Count >= 5 ) 
			RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.PLAY_5_CDS);
		}
	}

	public bool EnableCdPicker()
	{
		if ( itemPickerForCds.gameObject.activeSelf )  return false;
		
		
		if( availableCdDisc.Count > 0) 
		{
			itemPickerForCds.CleanItems();
		
			availableCdDisc.ForEach(cd =>
			{
				
				// While a CD plays, its own disc is left out of the picker.
				if( !isCdPlayer || currentCdTrackBonusType != cd ) 
				AddCdToPicker(cd);
			});
			
			// If the only disc is the one playing, it is stopped, the ambience resumes and the
			// disc is offered again, so the picker is never empty.
			if( availableCdDisc.Count == 1 && currentCdTrackBonusType == availableCdDisc[0]   ) 
			{
				RG.sound.PlayMusic(currentAmbienceTrack);
				isCdPlayer = false;
				AddCdToPicker(currentCdTrackBonusType);
				currentCdTrackBonusType = BonusType.StickerEgg;
			}
			
			// Width follows item count: 1 gives 50, 2 or 3 give 100, 4 gives 150, any other count
			// gives 200.
			switch (itemPickerForCds.items.Count)
			{
				case 1:  
					itemPickerForCds.itemPickerPanelWidth =  50;
				
					break;
				case 2:
					itemPickerForCds.itemPickerPanelWidth =  100;
					break;
				case 3:
					itemPickerForCds.itemPickerPanelWidth =  100;
					break;
				case 4:
					itemPickerForCds.itemPickerPanelWidth =  150;
					break;
				default:
					itemPickerForCds.itemPickerPanelWidth =  200;
					break;
			}
			
		

			// Stays locked until enablePiclerForAWhile clears it 0.5 s later.
			itemPickerForCds.isLocked = true;
			itemPickerForCds.gameObject.SetActive(true);
			
			StartCoroutine(enablePiclerForAWhile());
			
			itemPickerForCds.UpdateLayersAndMovements(true);
			Debug.Log("UpdateLayersAndMovements(true) - cd start");
			return true;
		}
		RG.sound.PlaySound(SoundTypes.SoundType.Wrong);
		return false;
	}
	
	IEnumerator enablePiclerForAWhile()
	{
		yield return new WaitForSeconds(0.5f);

		itemPickerForCds.isLocked = false;

	}
	
	IEnumerator closePickerForAWhile()
	{
		yield return new WaitForSeconds(1.1f);

		DisableCdPicker();

		
	}
	
	void OnCdPickerClickOutOfPosition()
	{
		DisableCdPicker();
	}


	public void DisableCdPicker()
	{
		if( !itemPickerForCds.gameObject.activeSelf  )   
			return;
  		// Closing the picker also resets the home room status to None.
  		GameManager.hrManager.currentRoomStatusType = RoomStatusType.None;
		itemPickerForCds.gameObject.SetActive(false);
	}
	
	void AddCdToPicker( BonusType bonusType )
	{
		// Spawned away from the view, then parented to the picker with layerStep 4 before AddItem
		// takes it.
		BonusAsPickerItem cfp = Instantiate(cdForPickerPrefab, new Vector3(100, -300), Quaternion.identity).GetComponent<BonusAsPickerItem>();
		cfp.bonusType = bonusType;
		cfp.typeOfPickerItem = TypeOfPickerItem.CdDisc;
		cfp.transform.parent = itemPickerForCds.transform;
		cfp.layerStep = 4;
		itemPickerForCds.AddItem(cfp);
	}


	void Update()
	{
		// With the music setting at 0, silence is not taken as the end of a CD track, so the CD
		// state is kept.
		if ( isCdPlayer && RG.data.settingsMusic != 0 && !RG.sound.IsCurrentMusicPlaying() )
		{
			isCdPlayer = false;
			currentCdTrackBonusType = BonusType.StickerEgg;
			RG.sound.PlayMusic(currentAmbienceTrack);
		}
	}


	/// <summary>
	/// A bonus with no mapped track logs an error and returns None.
	/// </summary>
	MusicTrackTypes.MusicTrackType GetMusicByBonus( BonusType bonusType )
	{
		switch (bonusType)
		{
			case BonusType.CdDiscJunglePs1:
				return MusicTrackTypes.MusicTrackType.MusicCdPs1;
			case BonusType.CdDiscChillVol1:
				return MusicTrackTypes.MusicTrackType.MusicCdLoFi1;
			case BonusType.CdDiscChillVol2:
				return MusicTrackTypes.MusicTrackType.MusicCdLoFi2;
			case BonusType.CdDisc3WOH:
				return MusicTrackTypes.MusicTrackType.MusicCdChillWave;
			case BonusType.CdDiscOtherCdR:
				return MusicTrackTypes.MusicTrackType.MusicCdNorp;
			case BonusType.CdDiscJazzhop:
				return MusicTrackTypes.MusicTrackType.MusicCdJazzhop;
			case BonusType.CdDiscAmbient1:
				return MusicTrackTypes.MusicTrackType.MusicCdAmbient1;
			case BonusType.CdDiscAmbient2:
				return MusicTrackTypes.MusicTrackType.MusicCdAmbient2;
			case BonusType.CdDiscPiano:
				return MusicTrackTypes.MusicTrackType.MusicCdPiano;
			case BonusType.CdDiscPressure:
				return MusicTrackTypes.MusicTrackType.MusicCdPressure;
			default:
				Debug.LogError("wrong bonus or no music for this " + bonusType );
				return MusicTrackTypes.MusicTrackType.None;
		}
	}
}

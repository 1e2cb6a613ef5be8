/*
 * Runs the mission-selection map. OnOpen rebuilds one mission point for each opened level of each
 * unlocked branch and locks or unlocks it by tool availability (garage packs for branch 2). It
 * then refreshes the info panel. Each frame, Update maps the cursor to the nearest mission point
 * or to the "go"/"exit" zones, and on Action it selects a point, starts the mission or returns to
 * the home room. The chosen point lives in selectedMissionPointIndex and
 * selectedMissionBranchAndIndex. OnSelectedMissionPointsUpdate turns that choice into panel text,
 * tool icons and isCurrenBranchAvailable, which gates RunSelectedMission. OnOpen must run before
 * Update, which reads missionPointControllers.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class MissionManager : MonoBehaviour
{
   
	[FormerlySerializedAs("textMission")] public TextMeshProUGUI textMissionBody;
	public TextMeshProUGUI textMissionReward;
	public TextMeshProUGUI textCash;
	public TextMeshProUGUI textRequiredTools;
	public SpriteRenderer guyIconSpriteRenderer;
	public GameObject rewardMoneyPanel;
	public SpriteRenderer toolsRequiredSr;
	public SpriteRenderer toolsRequiredSr1;
	public SpriteRenderer toolsRequiredSr2;
	public SpriteRenderer okButton;
 
	                                                    
	/// <summary>
	/// Indexed by branch. OnOpen reads an entry for every opened branch, including branch 5 where
	/// the combo list then overrides it, so the list needs up to six entries.
	/// </summary>
	public List<ToolTypes.ToolType> toolTypesRequired;
	/// <summary>
	/// Indexed by level index inside the combo branches (branch 5 and up). An entry with exactly
	/// two tools is checked as a pair; any other count is read as three tools.
	/// </summary>
	public List<ToolTypeList>       toolTypesRequiredForCombo; 
	                                                      
	[Serializable]
	public class ToolTypeList
	{
	 
		public List<ToolTypes.ToolType> tools;                 
		                                                    
	}
	                                                    
	public GameObject missionPointGo;
	/// <summary>
	/// x is the branch and y the level index of the chosen point; (-1, -1) means nothing is chosen.
	/// </summary>
	public Vector2Int selectedMissionBranchAndIndex;                                                    
	/// <summary>
	/// Set only by OnSelectedMissionPointsUpdate; gates both the X button and the "go" hot zone.
	/// </summary>
	bool isCurrenBranchAvailable;
	/// <summary>
	/// Index into missionPointControllers, or -1 when no point is chosen.
	/// </summary>
	int  selectedMissionPointIndex;
	                                                    
	List<MissionPointController> missionPointControllers;
	public List<Sprite> buttonSprites;
                                                    
	public bool isReplay;
	
	void Update()
          {
          	// While a transaction block is active, all input is ignored and the cursor sprite is
          	// left as it is.
          	if ( GameManager.isTransactionBlock  )
          		return;
		
		if ( RG.input.GetButtonDown(RgInputManager.GameButtonType.Back) )
			OnEscape();
		
		if ( RG.input.GetButtonDown(RgInputManager.GameButtonType.X) )
		{
			if ( isCurrenBranchAvailable  ) 
				RunSelectedMission();
		}
		
		
		// An empty action means the cursor is over nothing interactive; any other value switches
		// the cursor to the pointer sprite at the end.
		string action = "";
		    
		Vector3 pos = GameManager.instance.cursor.transform.position;

		             
		// Hot zones are fixed world-space rectangles. The "go" zone only counts once the chosen
		// mission can actually be run.
		if ( isCurrenBranchAvailable &&  pos.x > 131 && pos.x < 175 &&
		     pos.y > -99 &&  pos.y < -77 )
			action = "go";
		else if( pos.x > 150 && pos.x < 176 &&  pos.y > 82 &&  pos.y < 104 )    
			action = "exit";    
		    
		// Finds the closest point within a squared distance of 111 (about 10.5 units) of a spot 3
		// units right of the cursor. Example: a point 6 right and 5 above the cursor gives (3, 5),
		// squared 34, so it is picked.
		float minDist = 9000;
		int  index    = -1;
		    
		for (int i = 0; i < missionPointControllers.Count; i++)
		{
			float distance = (missionPointControllers[i].gameObject.transform.position - (pos + Vector3.right * 3)).sqrMagnitude;
                             
			if ( distance < 111 && distance < minDist  ) 
			{
				index      = i;
				minDist    = distance;
			}
                       
		}
		    
		// Hovering near an unselected point overrides "go"/"exit". Hovering the point that is
		// already selected gives no action, so clicking it again does nothing.
		if( index > -1 && selectedMissionPointIndex != index )
		action = "branch";
                           
		if ( RG.input.GetButtonDown(RgInputManager.GameButtonType.Action) && !GameManager.isTransactionBlock ) 
                   	{
        
			if ( action == "go" ) 
			RunSelectedMission();
			else if ( action == "branch"  ) 
			{
				RG.sound.PlaySound(SoundTypes.SoundType.Click);
                                  
				selectedMissionPointIndex = index;
				OnSelectedMissionPointsUpdate();
			}
			else if ( action == "exit" ) 
			OnEscape();
		}
		            
		if ( action.Length > 0 )
			GameManager.instance.levelManager.cursorController.cursorView.SetPointSprite();
		else GameManager.instance.levelManager.cursorController.cursorView.SetDefaultSprite();
          }



	
	public GameObject levelNamePanel;
	public TextMeshProUGUI levelNameText;
    
	public void OnOpen()
	{ 
		Helper.UnityDebugOfListOfSimpleObjects(RG.data.css.openedLevelIndexes,"opened levels");
		
		// Destroys the points from any earlier opening so reopening does not stack duplicates; the
		// null check covers the first call.
		missionPointControllers?.ForEach(mpc => { Destroy(mpc.gameObject); });
		
		missionPointControllers = new List<MissionPointController>();
		
		
		isCurrenBranchAvailable = false;
		selectedMissionPointIndex = -1;
		selectedMissionBranchAndIndex = new Vector2Int(-1, -1);
		
		// Levels run from 0 up to and including the opened index, so the newest unlocked level is
		// shown too. Indexes past the branch's defined levels are skipped by the Count check.
		for (int i = 0; i < GetCountOfOpenedBranches(); i++)
		{
			for (int j = 0; j <= RG.data.css.openedLevelIndexes[i]; j++)
                          	{
				List<List<LevelType>> allLevels =  RG.gm.levelTypes.GetAllLevelTypes();
		
				if( allLevels[i].Count > j  ) 
				{
		
					MissionPointController mpc =
						Instantiate(missionPointGo,new Vector3(), Quaternion.identity).GetComponent<MissionPointController>();
                                        
					missionPointControllers.Add( mpc );
					
					mpc.levelBranch = i;   
					mpc.transform.parent = transform;
					mpc.levelIndex = j;
					
					if ( RG.gm.allLevelBranchesAreAvailable  ) 
					{
						mpc.debugLevelText.text = GameManager.GetLevelName(i, j);
                   
					}
				
					bool isLocked = false;
					LevelType lev =allLevels[i][j];
					// Scans every level definition for the matching type. If none matches, the
					// point stays at the origin and unlocked.
					GameManager.instance.levelTypes.levels.ForEach(level =>
					{
		
						if (level.levelType == lev  )
						{
							bool isToolsAreAvailable = ToolTypes.IsToolTypeAvailable( toolTypesRequired[i] );
		
							// Combo branches need every listed tool. For example, with tools {A,
							// B}, a point whose second tool is missing stays locked.
							if( i >= 5 ) // combo box
							{
								if( toolTypesRequiredForCombo[j].tools.Count == 2 ) 
								isToolsAreAvailable = 
									ToolTypes.IsToolTypeAvailable(toolTypesRequiredForCombo[j].tools[0]) && 
									ToolTypes.IsToolTypeAvailable(toolTypesRequiredForCombo[j].tools[1]);
								else 
								{
									bool t1 = ToolTypes.IsToolTypeAvailable( toolTypesRequiredForCombo[j].tools[0] );
									bool t2 = ToolTypes.IsToolTypeAvailable( toolTypesRequiredForCombo[j].tools[1] );
									bool t3 = ToolTypes.IsToolTypeAvailable( toolTypesRequiredForCombo[j].tools[2] );
									isToolsAreAvailable = t2 && t3 && t1;
								}
							}
		
							// Branch 2 ignores tools and unlocks as soon as at least one garage
							// pack exists.
							bool garageCondition = (i == 2) ? RG.data.css.availableGaragePacks.Count > 0 :    isToolsAreAvailable;
                   
							mpc.transform.position = (Vector3) level.missionPoint;
							isLocked               = !garageCondition;
						}
					});
		
					// The last argument is true for every level except the newest opened one in
					// its branch.
					mpc.InitMissionPoint(i , isLocked, RG.data.css.openedLevelIndexes[i] != j);
				}
                   	}
		}
		
		
		OnSelectedMissionPointsUpdate();
	}

	
	public void OnEscape()
	{
		// Clears the selection on the GameManager's mission manager before leaving, so a later
		// visit starts with nothing chosen.
		RG.gm.missionManager.selectedMissionBranchAndIndex = new Vector2Int(-1, -1);
		RG.gm.GoToScene(GameManager.GameScene.TheHomeRoomScene);
	}
	
	void OnSelectedMissionPointsUpdate()
	{
		if( selectedMissionPointIndex == -1 )
		{
			 levelNamePanel.SetActive(false);
			      
			rewardMoneyPanel.SetActive(false);
			okButton.gameObject.SetActive(false); 
			toolsRequiredSr.sprite = null;
			toolsRequiredSr1.sprite = null;
			toolsRequiredSr2.sprite = null;
			
			// With no selection, the guy icon falls back to the FridgeLevel1 definition, which
			// must exist in levels.
			guyIconSpriteRenderer.sprite = 
				GameManager.instance.levelTypes.levels.Find(level => level.levelType == LevelType.FridgeLevel1).missionGuy;
			textMissionReward.text = "";
			// When IsBranchHaveLevels is false for branches 0 and 1 and there are no garage packs,
			// demo, demo-SKU and offline-event builds show the thanks text instead of the select
			// prompt.
			if( !RG.gm.IsBranchHaveLevels(0) &&  !RG.gm.IsBranchHaveLevels(1) &&  RG.data.css.availableGaragePacks.Count == 0 )
			{
				switch ( GameManager.instance.GAME_BUILD_TYPE )
				{
					case GameManager.GameBuildType.Demo:
					case GameManager.GameBuildType.MainSkuDemo:
					case GameManager.GameBuildType.OfflineEvent:
						textMissionBody.text = RG.Trns("mission.thanks") ?? "";
						break;
					default:
						textMissionBody.text = RG.Trns("mission.select");
						break;
				}
                  
                  		
			}
			else
				textMissionBody.text = RG.Trns("mission.select");
			
			textRequiredTools.text = "";
		}
		else
		{
			levelNamePanel.SetActive(true);
			
			selectedMissionBranchAndIndex = new Vector2Int(missionPointControllers[selectedMissionPointIndex].levelBranch,
			                                               missionPointControllers[selectedMissionPointIndex].levelIndex);
				    
			missionPointControllers.ForEach(mpc => mpc.isSelected = false);
				    
			missionPointControllers[selectedMissionPointIndex].isSelected = true;
			// Texts, bonuses and the garage check use GameManager's currentLevelType rather than a
			// level looked up from the chosen point.
			LevelType lv = GameManager.instance.currentLevelType;
			                                          
			levelNameText.text = GameManager.GetLevelName(selectedMissionBranchAndIndex.x, selectedMissionBranchAndIndex.y);
			    
			textRequiredTools.text = RG.Trns ("mission.required_tools") + ":";
			                                          
			// Counts this level's bonuses that have a save entry. With 2 of 3 found, "hidden
			// drops: 2/3" is prepended above the required-tools line.
			var bonuses = RG.gm.levelTypes.levelBonuses.FindAll(lb => lb.levelType == lv);
			if( bonuses.Count > 0  ) 
			{
				var count = 0;
				bonuses.ForEach(lb =>
				{
					if (RG.data.css.bonusSaves.Exists(bs => bs.bonusType == lb.bonusType)) count++;
				});
				textRequiredTools.text =  RG.Trns ("popup.stats.hidden_drops") + ": " + count + "/" + bonuses.Count + "\n" + textRequiredTools.text;
			}
			    
			// The cash panel is hidden only for branch 0, levels 0 and 2.
			rewardMoneyPanel.SetActive( !(selectedMissionBranchAndIndex.x == 0 && (selectedMissionBranchAndIndex.y == 0 || selectedMissionBranchAndIndex.y == 2 ))  );
			 bool isToolAvailable = false;
			// Branches below 5 show one big icon in the first slot. Two-tool combos use slots 1
			// and 2 and leave the first empty; three-tool combos fill all three. Missing tools are
			// tinted translucent red.
			if ( selectedMissionBranchAndIndex.x < 5 ) 
		    	{
				ToolTypes.ToolType tt = toolTypesRequired[selectedMissionBranchAndIndex.x];
				isToolAvailable = ToolTypes.IsToolTypeAvailable(tt);
				toolsRequiredSr.sprite = GameManager.spriteCollections.toolSpritesBig[(int)tt];
				toolsRequiredSr.color = isToolAvailable ? Color.white: new Color( 1, 0, 0, 0.645f );
				toolsRequiredSr1.sprite = null;
				toolsRequiredSr2.sprite = null;
			}
			else if ( toolTypesRequiredForCombo[selectedMissionBranchAndIndex.y].tools.Count == 2  ) 
			{
				ToolTypes.ToolType tt1 = toolTypesRequiredForCombo[selectedMissionBranchAndIndex.y].tools[0];
				ToolTypes.ToolType tt2 = toolTypesRequiredForCombo[selectedMissionBranchAndIndex.y].tools[1];
				
				bool isToolAvailable1 = ToolTypes.IsToolTypeAvailable(tt1);
				bool isToolAvailable2 = ToolTypes.IsToolTypeAvailable(tt2);
				toolsRequiredSr.sprite = null;
				toolsRequiredSr1.sprite = GameManager.spriteCollections.toolSprites[(int)tt1];
				toolsRequiredSr2.sprite = GameManager.spriteCollections.toolSprites[(int)tt2];
				toolsRequiredSr1.color = isToolAvailable1 ? Color.white: new Color( 1, 0, 0, 0.645f );
				toolsRequiredSr2.color = isToolAvailable2 ? Color.white: new Color( 1, 0, 0, 0.645f );
				
				isToolAvailable = isToolAvailable1 && isToolAvailable2;
			}
			else
			{
				ToolTypes.ToolType tt1 = toolTypesRequiredForCombo[selectedMissionBranchAndIndex.y].tools[0];
				ToolTypes.ToolType tt2 = toolTypesRequiredForCombo[selectedMissionBranchAndIndex.y].tools[1];
				ToolTypes.ToolType tt3 = toolTypesRequiredForCombo[selectedMissionBranchAndIndex.y].tools[2];
				
				bool isToolAvailable1 = ToolTypes.IsToolTypeAvailable(tt1);
				bool isToolAvailable2 = ToolTypes.IsToolTypeAvailable(tt2);
				bool isToolAvailable3 = ToolTypes.IsToolTypeAvailable(tt3);
				
				toolsRequiredSr.sprite  = GameManager.spriteCollections.toolSprites[(int)tt1];
				toolsRequiredSr1.sprite = GameManager.spriteCollections.toolSprites[(int)tt2];
				toolsRequiredSr2.sprite = GameManager.spriteCollections.toolSprites[(int)tt3];
				
                                 	
				toolsRequiredSr.color = isToolAvailable1 ? Color.white : new Color( 1, 0, 0, 0.645f );
				toolsRequiredSr1.color = isToolAvailable2 ? Color.white : new Color( 1, 0, 0, 0.645f ); 
				toolsRequiredSr2.color = isToolAvailable3 ? Color.white: new Color( 1, 0, 0, 0.645f );
				
				isToolAvailable =  isToolAvailable2 && isToolAvailable3 && isToolAvailable1;
			}
			
			
			// For the garage level, runnability depends only on garage packs, not on the tool
			// check above.
			isCurrenBranchAvailable = lv == LevelType.Garage ? RG.data.css.availableGaragePacks.Count > 0 : isToolAvailable;
			
			okButton.gameObject.SetActive(isCurrenBranchAvailable);
			// A replay is any level other than the newest opened one in its branch; it selects
			// buttonSprites[1] instead of [0].
			isReplay = !( RG.data.css.openedLevelIndexes[selectedMissionBranchAndIndex.x] == 
			              selectedMissionBranchAndIndex.y );
			if( isCurrenBranchAvailable  )    okButton.sprite = buttonSprites[isReplay ? 1 : 0];
			    
			textMissionReward.text = "";
			GameManager.instance.levelTypes.levels.ForEach(level =>
			{
				if (level.levelType == lv)
				{
					// Index 0 is prepended to the mission body and index 1 becomes the reward
					// text.
					List<string> reward = AdditionalMissionText();

					if ( lv == LevelType.Garage && RG.data.css.availableGaragePacks.Count == 0)
					{
						textMissionReward.text = reward[1];
						textMissionBody.text = reward[0] + RG.Trns("mission.no_orders");
					}
					else
					{
						textMissionReward.text = reward[1];
						textMissionBody.text = reward[0] + RG.Trns("level." + lv.ToString().ToLower() + ".mission");
					}
					// Two lines, fresh cash then coins; a zero amount leaves its line blank.
					textCash.text = ( level.missionFreshCash == 0 ? "" :  level.missionFreshCash.ToString() ) + "\n" +
					                ( level.missionCoins == 0     ? "" :  level.missionCoins.ToString() );
					guyIconSpriteRenderer.sprite = level.missionGuy;
				}
			});
		}
			    
	}
	
	void RunSelectedMission()
	{
		RG.sound.PlaySound(SoundTypes.SoundType.Click3);
		// Fades into the gameplay scene and, once the transition finishes, calls
		// StartChromaticAberration(false).
		StartCoroutine(GameManager.instance.goToSceneWithTransition(GameManager.GameScene.LevelGameplayScene,
                                                                            GameManager.instance.screenTransitionController.mapColor,
		                                                                    Color.black,
		                                                                    () =>
		                                                                    {
	 
			                                                                    RG.gm.cameraController.StartChromaticAberration(false);                                                                 
		                                                                    }));
	}
	
	/// <summary>
	/// Always returns exactly two strings, a body prefix and a reward text. Only branch 0, levels 0
	/// to 2, have non-empty ones, and the choice reads RG.gm.selectedBranchAndIndex, not this
	/// class's selection.
	/// </summary>
	List<string> AdditionalMissionText()
	{
		List<string> missionTexts = new List<string>();
		if ( RG.gm.selectedBranchAndIndex.x == 0 )
		{
			if( RG.gm.selectedBranchAndIndex.y == 0  )
			{
				missionTexts.Add("");
				missionTexts.Add(RG.Trns("mission.reward") + ":\n" + RG.Trns("mission.lofi") + "\n\n");
			}
			if( RG.gm.selectedBranchAndIndex.y == 1  )
			{
				missionTexts.Add(RG.Trns("mission.sausage") + " ");
				missionTexts.Add("");
			}
			if( RG.gm.selectedBranchAndIndex.y == 2  )
			{
				missionTexts.Add("");
				missionTexts.Add(RG.Trns("mission.reward") + ":\n" + RG.Trns("mission.media") + "\n\n");
			}    
		}
		if ( missionTexts.Count == 0 )
		{
			missionTexts.Add("");
			missionTexts.Add("");
		}
		return missionTexts;
	}
	

	/// <summary>
	/// The number of branches shown grows with progress in branch 0: for example, opened index 4
	/// gives 2 branches and 9 gives 4; 15 or more, or the all-branches flag, gives 6.
	/// </summary>
	int GetCountOfOpenedBranches()
	{
		if ( GameManager.instance.allLevelBranchesAreAvailable )
			return 6;

		if( RG.data.css.openedLevelIndexes[0] < 3)
			return 1;
		if( RG.data.css.openedLevelIndexes[0] < 5)
			return 2;
		if( RG.data.css.openedLevelIndexes[0] < 9)
			return 3;
		if( RG.data.css.openedLevelIndexes[0] < 13)
			return 4;
		if( RG.data.css.openedLevelIndexes[0] < 15)
			return 5;
		return 6;
	}
}

/*
 * Runs the main menu. Start restores stars, high score, bought upgrades and the chosen plane from
 * PlayerPrefs, then Update turns horizontal swipes into rotations of a three-level carousel and
 * touch taps into button actions. The carousel's state is read only from level1's position against
 * the three slot vectors. Each rotation tweens the panels, sets the background, the name sprite
 * and GameEventManager.level, and shows the play, unlock or more-stars controls from the unlock
 * flags and totalstar. The upgrade and plane submenus are reached by sliding this whole object
 * vertically, and Escape uses its height to choose between going back and quitting.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour {
	/// <summary>
	/// The three carousel slots. Rotations compare level1's position with these using ==, so no
	/// branch matches while level1 is mid-tween, and swipes do nothing until the one-second move
	/// ends.
	/// </summary>
	public Vector3 posLeft;
	public Vector3 posRight;
	public Vector3 posMiddle;
	public GameObject level1;
	public GameObject level2;
	public GameObject level3;
	public GameObject playButton;
	public GameObject unlockButton;
	public GameObject moreStars;
    public GameObject fuelUpgrade;
    public GameObject scoreUpgrade;
    public GameObject buyFuel;
    public GameObject buyScore;
    public GameObject upgradeMenu;
    public GameObject planeMenu;
    public Sprite city;
	public Sprite village;
	public Sprite forest;
	public Sprite lvl1Name;
	public Sprite lvl2Name;
	public Sprite lvl3Name;
	public Sprite costVillage;
	public Sprite costForest;
    public Sprite select;
    public Sprite selected;
    public SpriteRenderer backGround;
    public SpriteRenderer levelName;
	public SpriteRenderer lvlCost;
    public SpriteRenderer planeNewBtn;
    public SpriteRenderer planeOldBtn;
    public TextMesh starCount;
    public TextMesh topScore;
	/// <summary>
	/// First and latest screen points, in pixels, of the current touch. SwipeDirection sets them
	/// and Update resets fp after a swipe fires.
	/// </summary>
	private Vector2 fp;
	private Vector2 lp;

    private RaycastHit hit;

	/// <summary>
	/// In-memory copy of the stored "StarCount", used for every price and affordability check and
	/// rewritten with it on each purchase.
	/// </summary>
	private float totalstar;
	public AudioClip buttonHit;

	void Start () {
		// Activate comes first so that the Social calls below and in Update go through Play Games.
		GooglePlayGames.PlayGamesPlatform.Activate ();
		
		// An unset key reads as 0, so a first run shows 0 stars and a 0 high score.
		totalstar = PlayerPrefs.GetFloat("StarCount");
		// "f0" drops decimals by rounding, so 299.6 stars display as "300".
		starCount.text = totalstar.ToString ("f0") + "";		
		topScore.text = PlayerPrefs.GetFloat ("Highscore").ToString("f0")+"";
		// City is shown first; the unlock checks at the end of Start may then rotate to a later
		// level.
		backGround.sprite = city;
		levelName.sprite = lvl1Name;
		GameEventManager.level = "City";
		// Silent sign-in is tried only for players who signed in before, and its result is
		// ignored; the leaderboard tap retries.
		if (PlayerPrefs.GetInt ("isSighned") == 1 && !Social.localUser.authenticated) {
			Social.localUser.Authenticate((bool success) => {

			});
        }
        // A bought upgrade keeps its panel shifted 2.6 units right with its buy button removed,
        // while the purchase handlers in Update tween the panel to x 0.
        if (PlayerPrefs.GetInt("scoreUnlock") == 1)
        {
            scoreUpgrade.transform.position += new Vector3(2.6f, 0, 0);
            Destroy(buyScore);
        }
        if (PlayerPrefs.GetInt("fuelUnlock") == 1)
        {
            fuelUpgrade.transform.position += new Vector3(2.6f, 0, 0);
            Destroy(buyFuel);
        }
        upgradeMenu.SetActive(false);
        // PlaneSelect 0, which is also the unset default, marks the new plane and 1 the old one;
        // the chosen button gets the selected sprite.
        if (PlayerPrefs.GetInt("PlaneSelect") == 0)
        {
            planeNewBtn.sprite = selected;
            planeOldBtn.sprite = select;
        }
        else
        {
            planeNewBtn.sprite = select;
            planeOldBtn.sprite = selected;
        }
        planeMenu.SetActive(false);
		// With level1 in the middle, RotateRight lands on Forest and RotateLeft on Village. Only
		// one runs, so Forest wins when both are unlocked.
		if (PlayerPrefs.GetInt ("Level3Unlock") == 1) {
			RotateRight();		
		} 
        else if (PlayerPrefs.GetInt("Level2Unlock") == 1)
        {
			RotateLeft();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Both calls read the same touches and return the same value, so at most one rotation runs
		// per frame.
		// A swipe is measured afresh from where it fired, so a finger held after it turns no more.
		if (SwipeDirection () == 1) {
			RotateRight ();		
			fp = lp;
		} else if (SwipeDirection () == -1) {
			RotateLeft ();		
			fp = lp;
		}
        hit = new RaycastHit();
        // Each touch that began this frame is raycast from the main camera against 3D colliders.
        // Play and unlock match by object reference and the rest by name, and only the first
        // matching branch runs.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase.Equals(TouchPhase.Began))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform != null)
                    {
                        if (hit.transform.gameObject == playButton)
                        {
                            // audio is the legacy shortcut to this object's AudioSource.
                            audio.PlayOneShot(buttonHit);

							GameEventManager.Nullify();

                            // The scene is loaded by name, which needs GameLoading in the build's
                            // scene list. This menu is torn down with the current scene.
                            Application.LoadLevel("GameLoading");
                        }

                        else if (hit.transform.gameObject == unlockButton)
                        {
							audio.PlayOneShot(buttonHit);
							// An ad request starts on every unlock tap, whether or not the unlock
							// below goes through; this call only creates and loads it.
							StaticAds.RequestInterstitial();
							// Costs match the thresholds in RotateLeft and RotateRight: 300 for
							// Village, 1000 for Forest. City has no unlock branch. Stars are checked
							// again, as an upgrade may have been bought since the button was shown.
							if (GameEventManager.level == "Village" && totalstar >= 300) {
								// The stored count is reduced and then reread into totalstar, so
								// both agree, e.g. 450 stars leave 150.
								PlayerPrefs.SetFloat("StarCount",PlayerPrefs.GetFloat("StarCount") - 300);
								totalstar = PlayerPrefs.GetFloat("StarCount");
								PlayerPrefs.SetInt ("Level2Unlock", 1);
								starCount.text = PlayerPrefs.GetFloat ("StarCount").ToString ("f0") + "";
								// The controls switch to the unlocked state at once, without
								// waiting for another rotation.
								playButton.SetActive(true);
								unlockButton.SetActive(false);
								lvlCost.sprite = null;
							}

							else if (GameEventManager.level == "Forest" && totalstar >= 1000) {
								PlayerPrefs.SetFloat("StarCount", PlayerPrefs.GetFloat("StarCount") - 1000);
								totalstar = PlayerPrefs.GetFloat("StarCount");
								PlayerPrefs.SetInt("Level3Unlock", 1);
								starCount.text = PlayerPrefs.GetFloat("StarCount").ToString("f0") + "";
								playButton.SetActive(true);
								unlockButton.SetActive(false);
								lvlCost.sprite = null;
							}
                        }

						else if(hit.transform.name == "leaderBoard"){
							audio.PlayOneShot (buttonHit);
							// First leaderboard tap, or a failed silent sign-in: sign in and remember
							// it, then report and show the board only if both succeed.
							if(PlayerPrefs.GetInt("isSighned")==0 || !Social.localUser.authenticated)
							{
								Social.localUser.Authenticate ((bool success) => {
									if (success) {
										PlayerPrefs.SetInt("isSighned",1);
										// The high score is stored as a float, and the cast drops
										// its fraction before reporting.
										Social.ReportScore ((int)PlayerPrefs.GetFloat ("Highscore"), "YOUR_LEADERBOARD_ID", (bool success1) => {
											if (success1) {
												GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
											}
										});
									}
								});
								
							}
							else  if (Social.localUser.authenticated) {
								Social.ReportScore ((int)PlayerPrefs.GetFloat ("Highscore"), "YOUR_LEADERBOARD_ID", (bool success) => {
									if (success) {
										GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
										
									} else {
										
										GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
										
									}
									
								});
								
							}
						}
						else if(hit.transform.name == "RateApp"){
							// The store page opens through a market: URI. Unlike most buttons,
							// this one plays no sound.
							Application.OpenURL("market://details?id=com.example.games.toyplane");
						}

                        else if (hit.transform.name == "upgrades")
                        {
                            upgradeMenu.SetActive(true);
                            iTween.MoveTo(gameObject, iTween.Hash("y", 11f, "time", 0.5));
                        }

                        else if (hit.transform.name == "PlaneSelection")
                        {
                            planeMenu.SetActive(true);
                            iTween.MoveTo(gameObject, iTween.Hash("y", -11.0f, "time", 0.5));
                        }

                        else if ((hit.transform.name == "buyScore") && (totalstar >= 1000))
                        {
                            // totalstar is reduced first and then written, e.g. 1200 becomes 200.
                            totalstar -= 1000;
                            PlayerPrefs.SetFloat("StarCount", totalstar);
                            starCount.text = totalstar.ToString("f0") + "";
                            PlayerPrefs.SetInt("scoreUnlock", 1);
                            Destroy(buyScore);
                            // The button is destroyed first so it can't be tapped again, then the
                            // panel slides to x 0.
                            iTween.MoveTo(scoreUpgrade, iTween.Hash("x", 0, "time", 0.5));                            
                        }

                        else if ((hit.transform.name == "buyFuel") && (totalstar >= 500))
                        {
                            totalstar -= 500;
                            PlayerPrefs.SetFloat("StarCount", totalstar);
                            starCount.text = totalstar.ToString("f0") + "";
                            PlayerPrefs.SetInt("fuelUnlock", 1);
                            Destroy(buyFuel);
                            iTween.MoveTo(fuelUpgrade, iTween.Hash("x", 0, "time", 0.5));                                                        
                        }

                        else if (hit.transform.name == "return")
                        {
                            // y -0.7 is the resting height of the main screen; both submenus are
                            // hidden on the way back.
                            iTween.MoveTo(gameObject, iTween.Hash("y", -0.7f, "time", 0.5));
                            upgradeMenu.SetActive(false);
                            planeMenu.SetActive(false);
                        }

                        else if (hit.transform.name == "PlaneNew")
                        {
                            // The switch happens only when the other plane is selected, so
                            // repeated taps leave the saved value and sprites alone.
                            if (PlayerPrefs.GetInt("PlaneSelect") == 1)
                            {
                                PlayerPrefs.SetInt("PlaneSelect", 0);
                                planeNewBtn.sprite = selected;
                                planeOldBtn.sprite = select;
                            }
                        }

                        else if ((hit.transform.name == "PlaneOld") && (PlayerPrefs.GetInt("PlaneSelect") == 0))
                        {
                            PlayerPrefs.SetInt("PlaneSelect", 1);
                            planeNewBtn.sprite = select;
                            planeOldBtn.sprite = selected;
                        }
                    }
                }            
            }
        }
        // Only the frame the key goes down counts, so a held key does not quit after going back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Any height between -2 and 2 counts as the main screen, which rests at -0.7, so
            // Escape quits there. At the submenus' 11 or -11 it slides back instead.
            if ((gameObject.transform.position.y < 2) && (transform.position.y > -2))
            {
                Application.Quit();
            }
            else
            {
                iTween.MoveTo(gameObject, iTween.Hash("y", -0.7f, "time", 0.5));
                upgradeMenu.SetActive(false);
                planeMenu.SetActive(false);
            }
        }
	}
	
	/// <summary>
	/// Returns 1 when the touch has moved over 80 pixels right of fp, -1 over 80 left, and
	/// otherwise 0, with vertical motion ignored. For example fp.x 100 and lp.x 190 give a gap of
	/// 90, so it returns 1. Touches share fp and lp, so a second finger that begins resets them,
	/// and the first touch to cross the threshold decides the result.
	/// </summary>
	int SwipeDirection()
	{
		foreach (Touch touch in Input.touches) { 			//fp stands for first touchpoint
			if (touch.phase == TouchPhase.Began) {
				fp = touch.position;
				lp = touch.position;
			}
			if (touch.phase == TouchPhase.Moved) 				//lp stands for last touchpoint
				lp = touch.position;
			
			
			if (lp.x -fp.x > 80) {
				return 1;
			} else if (fp.x - lp.x > 80) {
				return -1;	
			}
		}
		return 0;
	}

	/// <summary>
	/// Moves every panel one slot along: middle to right, right to left, left to middle. The panel
	/// arriving in the middle is scaled to 2 and the one leaving it to 1. By level1's starting
	/// slot, the result is Forest from middle, Village from right and City from left.
	/// </summary>
	void RotateRight()
	{
		if (level1.transform.position == posMiddle) {
			iTween.MoveTo (level1, iTween.Hash ("position", posRight, "time", 1));
			iTween.ScaleTo (level1, iTween.Hash ("x", 1, "y", 1, "time", 1));
			iTween.MoveTo (level2, iTween.Hash ("position", posLeft, "time", 1));
			iTween.MoveTo (level3, iTween.Hash ("position", posMiddle, "time", 1));
			iTween.ScaleTo (level3, iTween.Hash ("x", 2, "y", 2, "time", 1));
			backGround.sprite = forest;
			levelName.sprite = lvl3Name;
			GameEventManager.level = "Forest";
			// A locked level hides play and shows its cost, then offers unlock at 1000 stars or
			// more, or the more-stars prompt below that.
			if (PlayerPrefs.GetInt ("Level3Unlock") == 0) {
				playButton.SetActive (false);
				lvlCost.sprite = costForest;
				if (totalstar >= 1000) {
					unlockButton.SetActive (true);
				} else {
					moreStars.SetActive (true);
				}
			} else {
				playButton.SetActive (true);
				unlockButton.SetActive (false);
				moreStars.SetActive (false);
			}
		} else if (level1.transform.position == posRight) {
			iTween.MoveTo (level1, iTween.Hash ("position", posLeft, "time", 1));
			iTween.MoveTo (level2, iTween.Hash ("position", posMiddle, "time", 1));
			iTween.ScaleTo (level2, iTween.Hash ("x", 2, "y", 2, "time", 1));
			backGround.sprite = village;
			levelName.sprite = lvl2Name;
			GameEventManager.level = "Village";
			if (PlayerPrefs.GetInt ("Level2Unlock") == 0) {
				playButton.SetActive (false); 	
				lvlCost.sprite = costVillage;
			// The Village price is 300, matching the unlock handler in Update.
			if (totalstar >= 300) {
					unlockButton.SetActive (true);
					moreStars.SetActive (false);
				} else {
					moreStars.SetActive (true);
				}
			} else {
				playButton.SetActive (true);
				unlockButton.SetActive (false);
				moreStars.SetActive (false);
			lvlCost.sprite = null;
			}
			iTween.MoveTo (level3, iTween.Hash ("position", posRight, "time", 1));
			iTween.ScaleTo (level3, iTween.Hash ("x", 1, "y", 1, "time", 1));
		} else if (level1.transform.position == posLeft ) {
			iTween.MoveTo (level1, iTween.Hash ("position", posMiddle, "time", 1));
			iTween.ScaleTo (level1, iTween.Hash ("x", 2, "y", 2, "time", 1));
			backGround.sprite = city;
			levelName.sprite = lvl1Name;
			GameEventManager.level = "City";
			playButton.SetActive (true);
			unlockButton.SetActive (false);
			moreStars.SetActive (false);
			lvlCost.sprite = null;
			iTween.MoveTo (level2, iTween.Hash ("position", posRight, "time", 1));
			iTween.ScaleTo (level2, iTween.Hash ("x", 1, "y", 1, "time", 1));
			iTween.MoveTo (level3, iTween.Hash ("position", posLeft, "time", 1));
		}
	}
	/// <summary>
	/// The reverse of RotateRight: middle to left, left to right, right to middle. By level1's
	/// starting slot, the result is Village from middle, City from right and Forest from left.
	/// </summary>
	void RotateLeft()
	{
		if (level1.transform.position == posMiddle) {
			iTween.MoveTo (level1, iTween.Hash ("position", posLeft, "time", 1));
			iTween.ScaleTo (level1, iTween.Hash ("x", 1, "y", 1, "time", 1));
			iTween.MoveTo (level2, iTween.Hash ("position", posMiddle,  "time", 1));
			iTween.ScaleTo (level2, iTween.Hash("x",2,"y",2, "time",1));		
			backGround.sprite = village;
			levelName.sprite = lvl2Name;
			GameEventManager.level = "Village";
			if (PlayerPrefs.GetInt ("Level2Unlock") == 0) {
				playButton.SetActive (false); 
				lvlCost.sprite = costVillage;
				if (totalstar >= 300) {
					unlockButton.SetActive (true);
				} else {
					moreStars.SetActive (true);
				}
			} else {
				playButton.SetActive (true);
				unlockButton.SetActive (false);
				moreStars.SetActive (false);
			}
			
			// Forest leaves the middle here for the right slot without a scale tween.
			iTween.MoveTo(level3, iTween.Hash("position", posRight,"time", 1));

		} else if (level1.transform.position == posRight) {
			iTween.MoveTo (level1, iTween.Hash ("position", posMiddle, "time", 1));
			iTween.ScaleTo (level1, iTween.Hash ("x", 2, "y", 2, "time", 1));			
			backGround.sprite = city;
			levelName.sprite = lvl1Name;
			GameEventManager.level = "City";
			playButton.SetActive (true);
			unlockButton.SetActive (false);
			moreStars.SetActive (false);
			lvlCost.sprite = null;
			iTween.MoveTo (level2, iTween.Hash ("position", posRight, "time", 1));
			iTween.MoveTo (level3, iTween.Hash ("position", posLeft, "time", 1));
			iTween.ScaleTo (level3, iTween.Hash("x",1,"y",1, "time",1));
		} else if (level1.transform.position == posLeft) {
			iTween.MoveTo (level1, iTween.Hash ("position", posRight, "time", 1 ));	
			iTween.MoveTo (level2, iTween.Hash ("position", posLeft, "time", 1));
			iTween.ScaleTo (level2, iTween.Hash("x",1,"y",1, "time",1));
			iTween.MoveTo (level3, iTween.Hash ("position", posMiddle, "time", 1));
			iTween.ScaleTo (level3, iTween.Hash ("x", 2, "y", 2, "time", 1));			
			backGround.sprite = forest;
			levelName.sprite = lvl3Name;
			GameEventManager.level = "Forest";
			if (PlayerPrefs.GetInt ("Level3Unlock") == 0) {
				playButton.SetActive (false); 
				
				lvlCost.sprite = costForest;
				if (totalstar >= 1000) {
					unlockButton.SetActive (true);
				} else {
					moreStars.SetActive (true);
					unlockButton.SetActive (false);
				}
			} else {
				playButton.SetActive (true);
				unlockButton.SetActive (false);
				moreStars.SetActive (false);
				lvlCost.sprite = null;			
			}
			
		}
	}
}

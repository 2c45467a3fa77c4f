/*
 * Runs the whole game flow from one object that persists across scenes. Each screen (title,
 * config, difficulty select, practice list, player select, ranking view, stage, pause, game over,
 * clear) is a coroutine: it clears sceneFlag, loads its scene, waits for OnSceneLoaded to set the
 * flag and fetch the new Canvas, then polls input every frame and ends by starting the next
 * screen's coroutine. Only one menu coroutine runs at a time, and all of them share the index
 * cursor and the waitTime repeat counter. Because a callee resets index before its first yield, a
 * caller can preset index right after StartCoroutine. Key bindings, chosen options, the shot
 * selection and per-run statistics are public fields; other components update them through
 * ScoreAdd, Clear and GameOver, and RankingManager receives play counts, times and ranking
 * entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Start fetches SoundController and RankingManager with GetComponent, so both must sit on the same
/// GameObject as this component.
/// </summary>
public class AllManager : MonoBehaviour
{
    /// <summary>
    /// Shared cursor for whichever screen coroutine is active. Each screen gives it its own range,
    /// such as 0 to 4 on the title, or 0 to 20 in the practice list with 21 meaning back.
    /// </summary>
    int index;
    /// <summary>
    /// False from a scene change request until OnSceneLoaded runs. Screens spin on it before
    /// touching canvas, and Update shows shoujokitouchuu while it is false.
    /// </summary>
    bool sceneFlag;
    /// <summary>
    /// Values offered as the spell card option, indexed by spellCard with wrap-around. With one
    /// entry, every left or right step leaves spellCard at 0, since (0 + 1) % 1 = 0.
    /// </summary>
    public int[] spellCardTable = new int[]{3};
    [SerializeField] private Gauss gauss;
    /// <summary>
    /// Width and height pairs; config_size picks the row, and TitleMenu applies it windowed.
    /// </summary>
    public int[,] sizeTable = new int[,]{
        {640, 480},
        {960, 720},
        {1280, 960},
    };
    public int[] danmakuNumberTable = new int[]{2, 4, 6, 7, 9, 11, 12, 14, 16, 17, 19, 21, 22, 24, 26, 27, 29, 31, 32, 33, 34};
    /// <summary>
    /// Chosen cell per player-select step. Steps 0 and 1 hold 0 to 3 and step 2 holds 4 to 7,
    /// because PlayerSelect shows the step 2 value minus 4 and stores it plus 4.
    /// </summary>
    public int[] shotId = new int[]{3, 3, 7};
    /// <summary>
    /// Repeat delay for held directions, shared by all menus. It is set to buttonWait after a
    /// cursor move, counted down each frame the stick stays tilted, and cleared as soon as the axes
    /// read zero, so a fresh tilt moves at once.
    /// </summary>
    int waitTime;
    /// <summary>
    /// With 9, a held direction repeats about every 9 frames, roughly 0.15 s at the 60 fps target
    /// set in Start.
    /// </summary>
    public int buttonWait = 9;
    public GameObject canvas;
    public GameObject stage;
    public GameObject fpsObj;
    private float fps;
    /// <summary>
    /// Forced on by Update while a scene is loading and hidden again in OnSceneLoaded.
    /// </summary>
    public GameObject shoujokitouchuu;
    /// <summary>
    /// BGM and SE volumes move in steps of 5 and are clamped to 0..100 on the config screen.
    /// </summary>
    public int bgm_sound = 100;
    public int se_sound = 80;
    /// <summary>
    /// True while the pause or game over menu is open; set by WaitingButton and GameOver and
    /// cleared when their menus close.
    /// </summary>
    public bool pauseFlag;
    public bool gameoverFlag;
    public int score;
    /// <summary>
    /// Starts each run as the best stored score; ScoreAdd raises it whenever score passes it.
    /// </summary>
    public int highScore;
    public GameObject mainCamera;
    public RankingManager rankingManager;
    /// <summary>
    /// Cell 0 to 3 of the StageSelect grid; Start sets 1.
    /// </summary>
    public int difficulty;
    /// <summary>
    /// Index into spellCardTable, not the displayed value.
    /// </summary>
    public int spellCard;
    public int graze;
    public int bombCount;
    public int shotCount;
    public int gotSpellCard;
    /// <summary>
    /// Game time, advanced by a fixed 1/60 per unpaused stage frame in WaitingButton regardless of
    /// the real frame length.
    /// </summary>
    public float time;
    /// <summary>
    /// Wall-clock seconds of unpaused play summed from Time.deltaTime; converted to hundredths
    /// before being passed to AddTime.
    /// </summary>
    public float realTime;
    /// <summary>
    /// Row 0 is the keyboard and row 1 the controller. As the code reads them, column 0 confirms
    /// and is shown as shot, column 1 cancels and is shown as bomb, column 3 is shown as slow, and
    /// column 4 pauses or cancels. The key binding panel never rebinds column 2.
    /// </summary>
    public KeyCode[,] keyConfig = new KeyCode[,]{
        {
            KeyCode.Z,
            KeyCode.X,
            KeyCode.C,
            KeyCode.LeftShift,
            KeyCode.Escape,
        },
        // controller
        {
            KeyCode.Joystick1Button0,
            KeyCode.Joystick1Button1,
            KeyCode.Joystick1Button2,
            KeyCode.Joystick1Button3,
            KeyCode.Joystick1Button5,
        },
    };
    /// <summary>
    /// Lets GameStart stop the previous run's WaitingButton before starting a new one.
    /// </summary>
    Coroutine pauseCoroutine;
    /// <summary>
    /// Row of sizeTable, 0 to 2.
    /// </summary>
    public int config_size;
    /// <summary>
    /// Set when the title's practice row is chosen. It routes StageSelect to SpellSelect, makes
    /// PlayerSelect start the game after its last step, and changes game over and clear handling.
    /// </summary>
    public bool practiceFlag;
    /// <summary>
    /// Practice list entry last started; used to reopen the list on that entry after leaving a
    /// practice run.
    /// </summary>
    public int practiceDanmakuIndex = 1;
    /// <summary>
    /// Continues used this run. GameOver accepts one only while this is at most 2, and practice
    /// starts it at 3.
    /// </summary>
    public int continueCounter;

    public SoundController soundController;
    public SpellCardList spellCardList;

    /// <summary>
    /// Subscribes to scene loads before TitleMenu requests its scene, so the sceneFlag handshake
    /// works from the first screen on.
    /// </summary>
    void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        soundController = GetComponent<SoundController>();
        // The fixed 1/60 step that WaitingButton adds to time assumes this frame rate.
        Application.targetFrameRate = 60;
        index = 0;
        difficulty = 1;
        rankingManager = GetComponent<RankingManager>();
        // Gives the ranking component its back-reference before loading save data.
        rankingManager.allManager = this;
        rankingManager.GetSaveData();
        spellCardList = this.gameObject.AddComponent<SpellCardList>();
        StartCoroutine(FPS());
        StartCoroutine(TitleMenu());
    }

    void Update()
    {
        // sceneFlag is false between a LoadScene request and OnSceneLoaded, so the object is shown
        // for exactly that span.
        if(sceneFlag == false){
            shoujokitouchuu.SetActive(true);
        }
    }

    /// <summary>
    /// Measures frames per second over blocks of 30 frames and shows it with one decimal. For
    /// example, 30 frames in 0.501 s give 59.88, shown as floor 59 plus the tenths digit
    /// floor(598.8 % 10) = 8, that is "59.8 fps".
    /// </summary>
    public IEnumerator FPS(){
        while (true)
        {
            float time = 0f;
            int frameCount = 0;
            while (frameCount < 30) {
                time += Time.deltaTime;
                yield return null;
                frameCount++;
            }
            // Only scenes whose Canvas has an FPS child get a label; otherwise each block is
            // measured and dropped.
            if (fpsObj != null) {
                fps = frameCount / time;
                fpsObj.GetComponent<Text>().text = Mathf.Floor(fps) + "." + Mathf.Floor((fps * 10) % 10) + " fps";
            }
        }
    }

    /// <summary>
    /// Title screen. Confirm on row 0 starts a normal run, 1 practice, 2 the ranking view and 3
    /// config; row 4 quits the application.
    /// </summary>
    public IEnumerator TitleMenu(){
        // Applies the size chosen in Config every time the title is entered; the third argument
        // requests windowed mode.
        Screen.SetResolution(sizeTable[config_size, 0], sizeTable[config_size, 1], false);
        sceneFlag = false;
        // Keeps this manager alive through the scene switch; every screen coroutine repeats this
        // before loading.
        DontDestroyOnLoad(this.gameObject);
        SceneManager.LoadScene("TitleScene");
        soundController.SetBgmVolume(bgm_sound);
        soundController.SetSeVolume(se_sound);
        soundController.PlayBgm(0);

        // Set before the first yield, so a caller that writes index right after StartCoroutine, as
        // StageSelect does on cancel, overrides this 0.
        index = 0;
        waitTime = 0;
        float vertical = 0;
        while(sceneFlag == false)yield return null;
        rankingManager.SetSaveData();

        Title title = canvas.GetComponent<Title>();  
        title.SetColor(index);
        // Ends on the release of the keyboard or controller confirm key, or of Return.
        while(!Input.GetKeyUp(keyConfig[0, 0])
                && !Input.GetKeyUp(keyConfig[1, 0])
                && !Input.GetKeyUp(KeyCode.Return)){
            // Comparing with the previous frame's value tells a stick held or pushed further apart
            // from one returning to centre.
            float beforeVertical = vertical;
            vertical = Input.GetAxis("Vertical");
            // A released stick clears the delay so the next tilt moves immediately.
            if(waitTime > 0){
                if(vertical == 0){
                    waitTime = 0;
                }else{
                    waitTime--;
                }
            }
            yield return null;
            // Acts when the stick is held or pushed further out, or when a column 4 or column 1
            // key is pressed; a stick easing back toward zero is ignored.
            if((Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0)
                    || Input.GetKeyDown(keyConfig[0, 4])
                    || Input.GetKeyDown(keyConfig[1, 4])
                    || Input.GetKeyDown(keyConfig[0, 1])
                    || Input.GetKeyDown(keyConfig[1, 1])){
                if(Input.GetKeyDown(keyConfig[0, 4])
                                || Input.GetKeyDown(keyConfig[1, 4])
                                || Input.GetKeyDown(keyConfig[0, 1])
                                || Input.GetKeyDown(keyConfig[1, 1])){
                    // The first cancel press moves the cursor to the quit row; a second press
                    // while already there leaves the loop and quits.
                    if(index == 4){
                        break;
                    }else{
                        waitTime = 0;
                        index = 4;
                        soundController.PlaySoundEffect(24);
                    }
                }
                if(waitTime <= 0){
                    waitTime = buttonWait;
                    // Down steps forward modulo 5 and skips row 1, so practice can't be reached
                    // with the cursor: from 0, down gives 1, which is bumped to 2.
                    if(vertical < 0 && vertical <= beforeVertical){
                        index++;
                        index %= 5;
                        if(index == 1){
                            index = 2;
                        }
                        soundController.PlaySoundEffect(24);
                    }else if(vertical > 0 && vertical >= beforeVertical){
                        index += 4;
                        index %= 5;
                        if(index == 1){
                            index = 0;
                        }
                        soundController.PlaySoundEffect(24);
                    }
                }
                title.SetColor(index);
            }
        };
        // Dispatches on the row the loop ended on; a cancel exit always arrives here as 4.
        if(index == 0){
            soundController.PlaySoundEffect(25);
            practiceFlag = false;
            StartCoroutine(StageSelect());
        }else if (index == 1){
            practiceFlag = true;
            soundController.PlaySoundEffect(25);
            StartCoroutine(StageSelect());
        }else if (index == 2){
            soundController.PlaySoundEffect(25);
            StartCoroutine(PlayerData());
        }else if (index == 3){
            soundController.PlaySoundEffect(25);
            StartCoroutine(Config());
        }else if (index == 4){
            Application.Quit();
        }
    }

    /// <summary>
    /// Config screen with rows 0 window size, 1 spell card, 2 BGM volume, 3 SE volume, 4 key
    /// binding panel and 5 back to title. As on the title, up and down skip row 1.
    /// </summary>
    public IEnumerator Config(){
        sceneFlag = false;
        DontDestroyOnLoad(this.gameObject);
        SceneManager.LoadScene("ConfigScene");
        index = 0;
        float horizontal = 0;
        float vertical = 0;
        while(sceneFlag == false) yield return null;
        
        Config select = canvas.GetComponent<Config>();
        Config_Key select_key = canvas.GetComponent<Config_Key>();
        // Resting position of the key panel; it slides 160 units away while binding and back
        // afterwards.
        float x = select.keyConfig.transform.localPosition.x;
        float y = select.keyConfig.transform.localPosition.y;
        // Alternates between the option menu and the key binding panel, redrawing every option
        // value each time it returns to the menu.
        while(true){
		    select.SetColor(index);
		    select.ChangeSize(sizeTable[config_size,0] + "x" + sizeTable[config_size,1]);
		    select.ChangeSpellCard(spellCardTable[spellCard] + "");
            select.ChangeBgm(bgm_sound + "");
            select.ChangeSe(se_sound + "");
            // Which keyConfig row the key panel starts on, chosen by which confirm key opened it.
            int controller = 0;
            bool keySetting = false;
            while(true){
                float beforeHorizontal = horizontal;
                float beforeVertical = vertical;
                horizontal = Input.GetAxis("Horizontal");
                vertical = Input.GetAxis("Vertical");
                if(waitTime > 0){
                    if(horizontal == 0 && vertical == 0){
                        waitTime = 0;
                    }else{
                        waitTime--;
                    }
                }
                yield return null;
                // Any cancel key jumps to row 5 without leaving; a confirm there returns to the
                // title.
                if(Input.GetKeyDown(keyConfig[0, 4])
                                || Input.GetKeyDown(keyConfig[1, 4])
                                || Input.GetKeyDown(keyConfig[0, 1])
                                || Input.GetKeyDown(keyConfig[1, 1])){
                    index = 5;
                    soundController.PlaySoundEffect(24);
                    select.SetColor(index);
                }
                // Confirm acts only on rows 4 and 5; rows 0 to 3 change with left and right
                // instead.
                if(Input.GetKeyUp(keyConfig[0, 0])
                    || Input.GetKeyUp(keyConfig[1, 0])){
                    if(index >= 4)
                    {
                        soundController.PlaySoundEffect(25);
                        switch (index){
                            case 4:
                                select.menu.SetActive(false);
                                // Release of the keyboard confirm key selects the keyboard row;
                                // otherwise the controller key did it.
                                if(Input.GetKeyUp(keyConfig[0, 0])){
                                    controller = 0;
                                }else{
                                    controller = 1;
                                }
                                // Slides the panel 16 units per frame for 10 frames, then snaps to
                                // the full 160 offset.
                                for(int i=0;i<10;i++){
                                    select.keyConfig.transform.localPosition = new Vector2 (x, y + i * 16);
                                    yield return null;
                                }
                                select.keyConfig.transform.localPosition = new Vector2 (x, y + 160);
                                keySetting = true;
                                break;
                            case 5:
                                StartCoroutine(TitleMenu());
                                yield break;
                        }
                    }
                }
                // Leaves the option loop for the key binding loop below.
                if(keySetting) break;
                if((Mathf.Abs(vertical)) >= Mathf.Abs(beforeVertical)
                    && vertical != 0){
                    if(waitTime <= 0){
                        waitTime = buttonWait;
                        // Same wrap as the title but modulo 6, again skipping row 1: up from 2
                        // gives 7 % 6 = 1, which is bumped to 0.
                        if(vertical < 0 && vertical <= beforeVertical){
                            index++;
                            index %= 6;
                            if(index == 1){
                                index = 2;
                            }
                            soundController.PlaySoundEffect(24);
                        }else if(vertical > 0 && vertical >= beforeVertical){
                            index += 5;
                            index %= 6;
                            if(index == 1){
                                index = 0;
                            }
                            soundController.PlaySoundEffect(24);
                        }
                        index %= 6;
                        select.SetColor(index);
                    }
                }
                if((Mathf.Abs(horizontal)) >= Mathf.Abs(beforeHorizontal)
                        && horizontal != 0){
                    // Left and right change only rows 0 to 3, and only when the repeat delay has
                    // run out.
                    if(waitTime <= 0 && index < 4){
				        switch (index){
					    case 0:
						    if(horizontal > 0 && horizontal >= beforeHorizontal){
							    config_size++;
						    }else if(horizontal < 0 && horizontal <= beforeHorizontal){
							    // Adding 2 modulo 3 steps back one size: from 0 it gives 2, the
							    // largest.
							    config_size+=2;
						    }
						    config_size %= 3;
						    select.ChangeSize(sizeTable[config_size,0] + "x" + sizeTable[config_size,1]);
						    waitTime = buttonWait;
                            soundController.PlaySoundEffect(24);
						    break;
					    case 1:
						    if(horizontal > 0 && horizontal >= beforeHorizontal){
							    spellCard++;
						    }else if(horizontal < 0 && horizontal <= beforeHorizontal){
							    // Adding Length - 1 before the modulo steps back one entry without
							    // going negative.
							    spellCard += spellCardTable.Length-1;
						    }
						    spellCard %= spellCardTable.Length;
						    select.ChangeSpellCard(spellCardTable[spellCard] + "");
						    waitTime = buttonWait;
                            soundController.PlaySoundEffect(24);
						    break;
                        case 2:
						    if(horizontal > 0 && horizontal >= beforeHorizontal){
							    bgm_sound += 5;
						    }else if(horizontal < 0 && horizontal <= beforeHorizontal){
							    bgm_sound -= 5;
						    }
                            // Clamps to 0..100, so 100 + 5 stays 100 and 0 - 5 stays 0; the new
                            // volume is applied at once.
                            bgm_sound = Mathf.Min(Mathf.Max(bgm_sound, 0), 100);
						    select.ChangeBgm(bgm_sound + "");
                            soundController.SetBgmVolume(bgm_sound);
						    waitTime = buttonWait;
                            soundController.PlaySoundEffect(24);
						    break; 
                        case 3:
						    if(horizontal > 0 && horizontal >= beforeHorizontal){
							    se_sound += 5;
						    }else if(horizontal < 0 && horizontal <= beforeHorizontal){
							    se_sound -= 5;
						    }
                            se_sound = Mathf.Min(Mathf.Max(se_sound, 0), 100);
						    select.ChangeSe(se_sound + "");
                            soundController.SetSeVolume(se_sound);
						    waitTime = buttonWait;
                            soundController.PlaySoundEffect(24);
						    break;                                                         
                        }
                    }
                }
            }
            // Key panel rows are 0 shot, 1 bomb, 2 slow, 3 pause and 4 done.
            int key_index = 0;
            select_key.SetColor(key_index);
            KeyTable keyTable = new KeyTable();
            select_key.ChangeShot(keyTable.GetKeyString(keyConfig[controller, 0]));
            select_key.ChangeBomb(keyTable.GetKeyString(keyConfig[controller, 1]));
            select_key.ChangeSlow(keyTable.GetKeyString(keyConfig[controller, 3]));
            select_key.ChangePause(keyTable.GetKeyString(keyConfig[controller, 4]));
            // Edits go into this copy and reach keyConfig only when the panel closes, so the done
            // check below still reads the old confirm keys.
            KeyCode[,] keyCode = new KeyCode[2, 5];
            for(int i=0;i<2;i++){
                for(int j=0;j<5;j++){
                    keyCode[i, j] = keyConfig[i, j];
                }
            }
            while(true){
                float beforeHorizontal1 = horizontal;
                float beforeVertical1 = vertical;
                horizontal = Input.GetAxis("Horizontal");
                vertical = Input.GetAxis("Vertical");
                if(waitTime > 0){
                    if(horizontal == 0 && vertical == 0){
                        waitTime = 0;
                    }else{
                        waitTime--;
                    }
                }
                yield return null;
                // Up and down wrap over all five rows with none skipped; up adds 4 modulo 5.
                if((Mathf.Abs(vertical)) >= Mathf.Abs(beforeVertical1)
                        && vertical != 0){
                    if(waitTime <= 0){
                        waitTime = buttonWait;
                        if(vertical < 0 && vertical <= beforeVertical1){
                            key_index++;
                            soundController.PlaySoundEffect(24);
                        }else if(vertical > 0 && vertical >= beforeVertical1){
                            key_index += 4;
                            soundController.PlaySoundEffect(24);
                        }
                        key_index %= 5;
                        select_key.SetColor(key_index);
                    }
                }else if((Mathf.Abs(horizontal)) >= Mathf.Abs(beforeHorizontal1)
                        && horizontal != 0){
                }else if(Input.anyKeyDown){
                    if(key_index < 4){
                        // Scans every KeyCode for the one pressed this frame and binds the first
                        // match.
                        foreach (KeyCode keyCode_tmp in System.Enum.GetValues(typeof(KeyCode)))
                        {
                            if (Input.GetKeyDown(keyCode_tmp))
                            {
                                // Up, Down and Left arrows end the scan without binding anything.
                                if (keyCode_tmp == KeyCode.UpArrow
                                    || keyCode_tmp == KeyCode.DownArrow
                                    || keyCode_tmp == KeyCode.LeftArrow){
                                    break;
                                }
                                // A key whose KeyTable name starts with Joystick goes to the
                                // controller row and any other to the keyboard row, and the panel
                                // then shows that row.
                                if(keyTable.GetKeyString(keyCode_tmp).StartsWith("Joystick"))
                                    controller = 1;
                                else
                                    controller = 0;
                                // Rows 0 and 1 map to columns 0 and 1, and rows 2 and 3 to columns
                                // 3 and 4; column 2 is left as it was.
                                if(key_index < 2)
                                    keyCode[controller, key_index] = keyCode_tmp;
                                else
                                    keyCode[controller, key_index + 1] = keyCode_tmp;
                                select_key.ChangeShot(keyTable.GetKeyString(keyCode[controller, 0]));
                                select_key.ChangeBomb(keyTable.GetKeyString(keyCode[controller, 1]));
                                select_key.ChangeSlow(keyTable.GetKeyString(keyCode[controller, 3]));
                                select_key.ChangePause(keyTable.GetKeyString(keyCode[controller, 4]));
                                soundController.PlaySoundEffect(24);
                                break;
                            }
                        }
                    }else{
                        // On the done row a confirm press closes the panel. index is still 4 here,
                        // because only row 4 opens it.
                        if(Input.GetKeyDown(keyConfig[0, 0])
                                || Input.GetKeyDown(keyConfig[1, 0])){
                            soundController.PlaySoundEffect(25);
                            if(index == 4){
                                break;
                            }
                        }
                    }
                }
            }
            // Commits both rows of the edited copy.
            for(int i=0;i<2;i++){
                for(int j=0;j<5;j++){
                    keyConfig[i, j] = keyCode[i, j];
                }
            }
            select_key.menu.SetActive(false);
            // Slides the panel back over 10 frames; the outer loop then redraws the option menu.
            for(int i=0;i<10;i++){
                select.keyConfig.transform.localPosition = new Vector2 (x, y + 160 - i * 16);
                yield return null;
            }
            select.keyConfig.transform.localPosition = new Vector2 (x, y);
        }
    }

    /// <summary>
    /// Difficulty select on a 2x2 grid, cells 0 to 3, starting on the current difficulty. Confirm
    /// moves on to SpellSelect in practice or to PlayerSelect otherwise; cancel returns to the
    /// title.
    /// </summary>
    public IEnumerator StageSelect(){
        sceneFlag = false;
        DontDestroyOnLoad(this.gameObject);
        SceneManager.LoadScene("RankSelect");
        index = difficulty;
        float horizontal = 0;
        float vertical = 0;
        while(sceneFlag == false)yield return null;

        Select_Dif select = canvas.GetComponent<Select_Dif>();  
        select.SetColor(index);
        select.SetNumber(spellCardTable[spellCard]);
        // While index is negative, the loop keeps running even after a confirm release.
        while(!Input.GetKeyUp(keyConfig[0, 0])
                && !Input.GetKeyUp(keyConfig[1, 0])
                && !Input.GetKeyUp(KeyCode.Return)
                || index < 0){
            float beforeHorizontal = horizontal;
            float beforeVertical = vertical;
            horizontal = Input.GetAxis("Horizontal");
            vertical = Input.GetAxis("Vertical");
            if(waitTime > 0){
                if(horizontal == 0 && vertical == 0){
                    waitTime = 0;
                }else{
                    waitTime--;
                }
            }
            yield return null;
            if((Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0)
                    || (Mathf.Abs(horizontal) >= Mathf.Abs(beforeHorizontal) && horizontal != 0)
                    || Input.GetKeyDown(keyConfig[0, 4])
                    || Input.GetKeyDown(keyConfig[1, 4])
                    || Input.GetKeyDown(keyConfig[0, 1])
                    || Input.GetKeyDown(keyConfig[1, 1])){
                // Cancel sets 4, outside the grid, and leaves at once.
                if(Input.GetKeyDown(keyConfig[0, 4])
                                || Input.GetKeyDown(keyConfig[1, 4])
                                || Input.GetKeyDown(keyConfig[0, 1])
                                || Input.GetKeyDown(keyConfig[1, 1])){
                    index = 4;
                    break;
                }
                if(waitTime <= 0){
                    waitTime = buttonWait;
                    if((Mathf.Abs(horizontal) >= Mathf.Abs(beforeHorizontal)
                        && horizontal != 0)){
						    // Toggles between neighbouring cells, 0↔1 and 2↔3. With a negative
						    // index, left and right cycle spellCard instead.
						    if(index >= 0){
                                if(index % 2 == 0){
                                    index++;
                                }else{
                                    index--;
                                }
						        soundController.PlaySoundEffect(24);
						    }else if(horizontal > 0 && horizontal >= beforeHorizontal){
							    spellCard++;
						        spellCard %= spellCardTable.Length;
                                soundController.PlaySoundEffect(24);
						    }else if(horizontal < 0 && horizontal <= beforeHorizontal){
							    spellCard += spellCardTable.Length-1;
						        spellCard %= spellCardTable.Length;
						        soundController.PlaySoundEffect(24);
						    }
                    }
                    // Either direction adds 2, and the modulo 4 below flips the row, for example 1
                    // → 3 → 1; up from a negative index adds 4.
                    if(Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0){
                        if(vertical < 0 && vertical <= beforeVertical){
                            index+=2;
                        }else if(vertical > 0 && vertical >= beforeVertical){
                            if(index >= 0){
                                index += 2;
                            }else{
                                index += 4;
                            }
                        }
                        soundController.PlaySoundEffect(24);
                    }
                    index %= 4;
                    select.SetColor(index);
                    select.SetNumber(spellCardTable[spellCard]);  
                }
            }
        };
        // Only a grid cell is kept as difficulty; 4 means cancel.
        if(index < 4){
            difficulty = index;
        }
        if(index == 4){
            soundController.PlaySoundEffect(25);
            // TitleMenu has set index to 0 before its first yield, so the lines below choose the
            // title cursor: the practice row after a practice visit, the start row otherwise.
            StartCoroutine(TitleMenu());
            if(practiceFlag){
                index = 1;
            }else{
                index = 0;
            }
        }else{
            soundController.PlaySoundEffect(25);
            if(practiceFlag){
                StartCoroutine(SpellSelect());
            }else{
                StartCoroutine(PlayerSelect());
            }
        }
    }

    /// <summary>
    /// Practice list of 21 entries, 0 to 20; entries whose name equals the fixed placeholder string
    /// are skipped. Confirm stores the entry in practiceDanmakuIndex and goes to PlayerSelect;
    /// cancel (index 21) returns to StageSelect.
    /// </summary>
    public IEnumerator SpellSelect(){
        sceneFlag = false;
        DontDestroyOnLoad(this.gameObject);
        SceneManager.LoadScene("PracticeScene");
        index = 0;
        waitTime = 0;
        float vertical = 0;
        while(sceneFlag == false)yield return null;
        rankingManager.SetSaveData();

        Select_Spe select = canvas.GetComponent<Select_Spe>();  
        select.allManager = this;
        // The rank is set before names are queried below.
        select.SetRank(difficulty);
        // Moves the cursor forward to the first entry with a real name. If the search wraps around
        // to 0, row 21 is highlighted, the screen waits for a confirm release or a cancel press,
        // and then returns to StageSelect.
        while(select.GetSpellName(index) == "？？？？？？？？"){
            index++;
            index %= 21;
            if(index == 0){
                select.SetColor(21);
                while(!Input.GetKeyUp(keyConfig[0, 0])
                        && !Input.GetKeyUp(keyConfig[1, 0])
                        && !Input.GetKeyUp(KeyCode.Return)){
                    if(waitTime > 0){
                        if(vertical == 0){
                            waitTime = 0;
                        }else{
                            waitTime--;
                        }
                    }
                    yield return null;
                    if(Input.GetKeyDown(keyConfig[0, 4])
                                    || Input.GetKeyDown(keyConfig[1, 4])
                                    || Input.GetKeyDown(keyConfig[0, 1])
                                    || Input.GetKeyDown(keyConfig[1, 1])){
                        index = 21;
                        break;
                    }
                };
                soundController.PlaySoundEffect(25);
                StartCoroutine(StageSelect());
                yield break;
            }
        }
        select.SetColor(index);
        while(!Input.GetKeyUp(keyConfig[0, 0])
                && !Input.GetKeyUp(keyConfig[1, 0])
                && !Input.GetKeyUp(KeyCode.Return)){
            float beforeVertical = vertical;
            vertical = Input.GetAxis("Vertical");
            if(waitTime > 0){
                if(vertical == 0){
                    waitTime = 0;
                }else{
                    waitTime--;
                }
            }
            yield return null;
            if((Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0)
                    || Input.GetKeyDown(keyConfig[0, 4])
                    || Input.GetKeyDown(keyConfig[1, 4])
                    || Input.GetKeyDown(keyConfig[0, 1])
                    || Input.GetKeyDown(keyConfig[1, 1])){
                if(Input.GetKeyDown(keyConfig[0, 4])
                                || Input.GetKeyDown(keyConfig[1, 4])
                                || Input.GetKeyDown(keyConfig[0, 1])
                                || Input.GetKeyDown(keyConfig[1, 1])){
                    index = 21;
                    break;
                }
                if(waitTime <= 0){
                    
                    waitTime = buttonWait;
                    if(vertical < 0 && vertical <= beforeVertical){
                        index++;
                        index %= 21;
                        // Keeps stepping until a named entry. A named entry was already found
                        // above, so the search always ends.
                        while(select.GetSpellName(index) == "？？？？？？？？"){
                            index++;
                            index %= 21;
                        }
                        soundController.PlaySoundEffect(24);
                    }else if(vertical > 0 && vertical >= beforeVertical){
                        // Adding 20 modulo 21 steps back one entry: from 0 it gives 20.
                        index += 20;
                        index %= 21;
                        while(select.GetSpellName(index) == "？？？？？？？？"){
                            index+=20;
                            index %= 21;
                        }
                        soundController.PlaySoundEffect(24);
                    }
                }
                select.SetColor(index);
            }
        };
        if(index == 21)
        {
            soundController.PlaySoundEffect(25);
            StartCoroutine(StageSelect());
        }
        else
        {
            soundController.PlaySoundEffect(25);
            practiceDanmakuIndex = index;
            StartCoroutine(PlayerSelect());
        }
    }

    /// <summary>
    /// Three selection steps (status 0, 1, 2), each a 2x2 grid whose result goes into
    /// shotId[status]. A normal run starts after step 2; in practice, step 2's confirm starts the
    /// game without storing the choice. Cancel goes back one step, and from step 0 back to
    /// SpellSelect or StageSelect.
    /// </summary>
    public IEnumerator PlayerSelect(){
        sceneFlag = false;
        DontDestroyOnLoad(this.gameObject);
        SceneManager.LoadScene("PlayerSelect");
        index = 0;
        float horizontal = 0;
        float vertical = 0;
        while(sceneFlag == false)yield return null;

        Select_Pla select = canvas.GetComponent<Select_Pla>();  
        int status = 0;
        while(status < 3){
            // Reached only after cancelling at step 0.
            if(status < 0){
                if(practiceFlag){
                    StartCoroutine(SpellSelect());
                }else{
                    StartCoroutine(StageSelect());
                }
                break;
            }
            // Starts each step on its stored choice; step 2 stores 4 to 7, so a stored 7 shows as
            // cell 3.
            index = shotId[status];
            if(status == 2){
                index -= 4;
            }
            select.SetSet(status);
            select.SetColor(index);
            while(!Input.GetKeyUp(keyConfig[0, 0])
                        && !Input.GetKeyUp(keyConfig[1, 0])
                        && !Input.GetKeyUp(KeyCode.Return)
                        || index < 0){
                float beforeHorizontal = horizontal;
                float beforeVertical = vertical;
                horizontal = Input.GetAxis("Horizontal");
                vertical = Input.GetAxis("Vertical");
                if(waitTime > 0){
                    if(horizontal == 0 && vertical == 0){
                        waitTime = 0;
                    }else{
                        waitTime--;
                    }
                }
                yield return null;
                if((Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0)
                        || (Mathf.Abs(horizontal) >= Mathf.Abs(beforeHorizontal) && horizontal != 0)
                        || Input.GetKeyDown(keyConfig[0, 4])
                        || Input.GetKeyDown(keyConfig[1, 4])
                        || Input.GetKeyDown(keyConfig[0, 1])
                        || Input.GetKeyDown(keyConfig[1, 1])){
                    if(Input.GetKeyDown(keyConfig[0, 4])
                                    || Input.GetKeyDown(keyConfig[1, 4])
                                    || Input.GetKeyDown(keyConfig[0, 1])
                                    || Input.GetKeyDown(keyConfig[1, 1])){
                        // Minus 2 here and plus 1 at the end of the step nets one step back: from
                        // step 1 to step 0, or from step 0 to -1, which exits. index -1 blocks the
                        // shotId write.
                        status -= 2;
                        index = -1;
                        break;
                    }
                    if(waitTime <= 0){
                        waitTime = buttonWait;
                        if((Mathf.Abs(horizontal) >= Mathf.Abs(beforeHorizontal)
                            && horizontal != 0)){
                            // Horizontal toggles 0↔1 and 2↔3; vertical moves between the row 0-1
                            // and the row 2-3.
                            if(index % 2 == 0){
                                index++;
                            }else{
                                index--;
                            }
                            soundController.PlaySoundEffect(24);
                        }
                        if(Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical)
                            && vertical != 0){
                            if(index < 2){
                                index += 2;
                            }else{
                                index -= 2;
                            }
                            soundController.PlaySoundEffect(24);
                        }
                        index %= 4;
                        select.SetColor(index);
                    }
                }
            };
            soundController.PlaySoundEffect(25);
            if(status == 2)
            {
                if(practiceFlag){
                    StartCoroutine(GameStart());
                    yield break;
                }
                // Converts step 2's cell back to 4..7 before storing.
                index+=4;
            }
            if(status >= 0 && index >= 0)shotId[status] = index;
            // Waits one frame so the same confirm release is not read again by the next step's
            // loop check.
            yield return null;
            status++;
        }
        // status is 3 after the last step; a cancel exit leaves it at -1, and the previous screen
        // has already been started.
        if(status >= 3){
            StartCoroutine(GameStart());
        }
    }

    /// <summary>
    /// Ranking viewer. Cells 0 to 3 form the top row and pick a difficulty; on cells 4 to 7, left
    /// and right change spellCard. The table shown is for difficulty index % 4. Leaves for the
    /// title on a confirm release or on a column 3 or column 1 key press.
    /// </summary>
    public IEnumerator PlayerData(){
        sceneFlag = false;
        DontDestroyOnLoad(this.gameObject);
        SceneManager.LoadScene("RankingScene");
        // Starts on the second row at 5 % 4 = 1, while the first table drawn is for the stored
        // difficulty.
        index = 5;
        waitTime = 0;
        float horizontal = 0;
        float vertical = 0;
        while(sceneFlag == false)yield return null;

        rankingManager = GetComponent<RankingManager>();
        rankingManager.DisplayRanking(difficulty, spellCard, canvas.GetComponent<RankingSet>());
        Select_Dif select = canvas.GetComponent<Select_Dif>();  
        select.SetColor(index);
        select.SetNumber(spellCardTable[spellCard]);
        while(!Input.GetKeyUp(keyConfig[0, 0])
                && !Input.GetKeyUp(keyConfig[1, 0])
                && !Input.GetKeyUp(KeyCode.Return)
                || index < 0){
            float beforeHorizontal = horizontal;
            float beforeVertical = vertical;
            horizontal = Input.GetAxis("Horizontal");
            vertical = Input.GetAxis("Vertical");
            if(waitTime > 0){
                if(horizontal == 0 && vertical == 0){
                    waitTime = 0;
                }else{
                    waitTime--;
                }
            }
            yield return null;
            if((Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0)
                    || (Mathf.Abs(horizontal) >= Mathf.Abs(beforeHorizontal) && horizontal != 0)
                    || Input.GetKeyDown(keyConfig[0, 3])
                    || Input.GetKeyDown(keyConfig[1, 3])
                    || Input.GetKeyDown(keyConfig[0, 1])
                    || Input.GetKeyDown(keyConfig[1, 1])){
                if(Input.GetKeyDown(keyConfig[0, 3])
                                || Input.GetKeyDown(keyConfig[1, 3])
                                || Input.GetKeyDown(keyConfig[0, 1])
                                || Input.GetKeyDown(keyConfig[1, 1])){
                    break;
                }
                if(waitTime <= 0){
                    waitTime = buttonWait;
                    if((Mathf.Abs(horizontal) >= Mathf.Abs(beforeHorizontal)
                        && horizontal != 0)){
						    // Top row wraps 3 → 0 and 0 → 3.
						    if(index < 4){
                                if(horizontal > 0 && horizontal >= beforeHorizontal){
                                    if(index == 3){
                                        index = 0;
                                    }else{
                                        index++;
                                    }
                                    soundController.PlaySoundEffect(24);
                                }else if(horizontal < 0 && horizontal <= beforeHorizontal){
                                    if(index == 0){
                                        index = 3;
                                    }else{
                                        index--;
                                    }
                                    soundController.PlaySoundEffect(24);
                                }
                            }else if(horizontal > 0 && horizontal >= beforeHorizontal){
							    spellCard++;
						        spellCard %= spellCardTable.Length;
                                soundController.PlaySoundEffect(24);
						    }else if(horizontal < 0 && horizontal <= beforeHorizontal){
							    spellCard += spellCardTable.Length-1;
						        spellCard %= spellCardTable.Length;
						        soundController.PlaySoundEffect(24);
						    }
                    }
                    if(Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0){
                        // Adding 4 modulo 8 switches rows and keeps the column, for example 1 → 5
                        // → 1.
                        index += 4;
                        soundController.PlaySoundEffect(24);
                    }
                    index %= 8;
                    rankingManager.DisplayRanking(index % 4, spellCard, canvas.GetComponent<RankingSet>());
                    select.SetColor(index);
                    select.SetNumber(spellCardTable[spellCard]);  
                }
            }
        }
        StartCoroutine(TitleMenu());
    }

    /// <summary>
    /// Sets up a run. It records the play with RankingManager, resets the statistics, loads
    /// MainStage, waits for the object tagged StartStage and then starts WaitingButton for the run.
    /// </summary>
    IEnumerator GameStart(){
        // BGM is stopped for every normal run, and in practice only when GetBeforeNumber returns
        // 0.
        if(soundController.GetBeforeNumber() == 0 || practiceFlag == false){
            soundController.StopBgm();
        }
        rankingManager = GetComponent<RankingManager>();
        rankingManager.GetRanking(difficulty, spellCard);
        rankingManager.AddPlayCount(difficulty, spellCard);
        continueCounter = 0;
        if(practiceFlag){
            // Three continues counted as used, so GameOver never accepts a continue in practice.
            continueCounter = 3;
        }
        score = 0;
        // Best stored score: row 0, column 1 of the table that GetRanking loaded.
        highScore = rankingManager.ranking[0, 1];
        graze = 0;
        bombCount = 0;
        shotCount = 0;
        time = 0;
        realTime = 0;
        if (pauseCoroutine != null){
            StopCoroutine(pauseCoroutine);
        }
        // Cleared so the loop below waits for the new stage object; WaitingButton and ScoreAdd
        // also treat a null stage as no run.
        stage = null;
        SceneManager.LoadScene("MainStage");
        while(!sceneFlag)yield return null;
        // Polls every frame until an object tagged StartStage exists.
        while(stage == null)
        {
            if(GameObject.FindGameObjectWithTag("StartStage") != null)
            {
                stage = GameObject.FindGameObjectWithTag("StartStage");
            }
            yield return null;
        }
        pauseCoroutine = StartCoroutine(WaitingButton());
        // Statistics are reset again once the stage exists, then both score displays are drawn.
        score = 0;
        highScore = rankingManager.ranking[0, 1];
        graze = 0;
        bombCount = 0;
        shotCount = 0;
        time = 0f;
        realTime = 0f;
        stage.GetComponent<StageBasic>().scores.GetComponent<ScoreDisplay>().ChangeScore(score);   
	    stage.GetComponent<StageBasic>().highScores.GetComponent<ScoreDisplay>().ChangeScore(highScore);
    }

    /// <summary>
    /// Runs for the length of a stage. Each frame without a pause key press advances time and
    /// realTime; a pause key press opens the pause menu unless a game over is showing. Ends once
    /// stage is null.
    /// </summary>
    public IEnumerator WaitingButton(){
        while(true)
        {
            if(Input.GetKeyDown(keyConfig[0, 4])
                || Input.GetKeyDown(keyConfig[1, 4])
            ){
                soundController.PlaySoundEffect(23);
                if(gameoverFlag == false){            
                    pauseFlag = true;
                    // Resolution stays at 15 while the menu is up and goes back to 0 when it
                    // closes.
                    gauss.Resolution = 15;
                    index = 0;
                    waitTime = 0;
                    float vertical = 0;
                    if (stage == null) yield break;
                    Pause pause = canvas.GetComponent<Pause>();
                    pause.SetColor(index, false, practiceFlag, continueCounter);
                    while(!Input.GetKeyUp(keyConfig[0, 0])
                            && !Input.GetKeyUp(keyConfig[1, 0])
                            && !Input.GetKeyUp(KeyCode.Return)){
                        float beforeVertical = vertical;
                        vertical = Input.GetAxis("Vertical");
                        if(waitTime > 0){
                            if(vertical == 0){
                                waitTime = 0;
                            }else{
                                waitTime--;
                            }
                        }
                        yield return null;
                        if((Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0)
                                || Input.GetKeyDown(keyConfig[0, 4])
                                || Input.GetKeyDown(keyConfig[1, 4])){
                            if(Input.GetKeyDown(keyConfig[0, 4])
                                || Input.GetKeyDown(keyConfig[1, 4])){
                                // A second pause press resumes when the cursor is on row 0;
                                // otherwise it first moves the cursor to row 0.
                                if(index == 0){
                                    break;
                                }else{
                                    waitTime = 0;
                                    soundController.PlaySoundEffect(24);
                                    index = 0;
                                }
                            }
                            if(waitTime <= 0){
                                waitTime = buttonWait;
                                // Three rows: down adds 1 and up adds 2, both modulo 3, so up from
                                // 0 gives 2.
                                if(vertical < 0 && vertical <= beforeVertical){
                                    soundController.PlaySoundEffect(24);
                                    index++;
                                }else if(vertical > 0 && vertical >= beforeVertical){
                                    soundController.PlaySoundEffect(24);
                                    index+=2;
                                }
                            }
                            index %= 3;
                            pause.SetColor(index, false, practiceFlag, continueCounter);
                        }
                    };
                    soundController.PlaySoundEffect(25);
                    // Row 1 restarts the run and row 2 quits; both first add the play time in
                    // hundredths of a second, for example 83.456 s gives Round(8345.6) = 8346. Row
                    // 0 just resumes.
                    if(index == 1)
                    {
                        rankingManager.AddTime(difficulty, spellCard, (int)System.Math.Round(realTime*100));
                        StartCoroutine(GameStart());
                    }
                    else if (index == 2)
                    {
                        rankingManager.AddTime(difficulty, spellCard, (int)System.Math.Round(realTime*100));
                        if(practiceFlag){
                            soundController.PlayBgm(0);
                            StartCoroutine(SpellSelect());
                            // Overrides the 0 that SpellSelect sets before its first yield, so the
                            // list reopens on the entry just practiced.
                            index = practiceDanmakuIndex;
                        }else{
                            StartCoroutine(TitleMenu());
                        }
                    }
                    pause.menu.SetActive(false);
                    pauseFlag = false;
                    gauss.Resolution = 0;
                }
                yield return null;
            }else{
                yield return null;
                // Fixed 1/60 per frame; realTime uses the actual frame time.
                time += 1f/60f;
                realTime += Time.deltaTime;
                if(stage == null) yield break;
            }
        }
    }


    /// <summary>
    /// Game over sequence. After 30 frames, a normal run first goes through the ranking entry and
    /// waits for a confirm release; then a three-row menu follows, where 0 counts a continue and
    /// resumes play, 1 retries and 2 quits. In practice the ranking step is skipped and the menu
    /// starts on row 1.
    /// </summary>
    public IEnumerator GameOver(){
        pauseFlag = true;
        gameoverFlag = true;
        // About half a second at 60 fps before anything is shown.
        for(int i=0;i<30;i++)
        {
            yield return null;
        }
        gauss.Resolution = 15;
        index = 0;
        waitTime = 0;
        Pause pause;
        if(practiceFlag){
            realTime = 0;
            index = 1;
            pause = canvas.GetComponent<Pause>();
            pause.SetColor(index, true, practiceFlag, continueCounter);
            canvas.GetComponent<RankingSet>().rankingParent.SetActive(false);
        }else{
            canvas.GetComponent<RankingSet>().rankingParent.SetActive(true);
            yield return null;
            rankingManager.SetRanking(difficulty, spellCard, score, canvas.GetComponent<RankingSet>(), shotId);
            // Waits until RankingSet reports the ranking step finished.
            while(!canvas.GetComponent<RankingSet>().rankingFlag)
            {
                yield return null;
            }
            while(!Input.GetKeyUp(keyConfig[0, 0])
                    && !Input.GetKeyUp(keyConfig[1, 0])
                    && !Input.GetKeyUp(KeyCode.Return))
            {
                yield return null;
            }
            pause = canvas.GetComponent<Pause>();
            pause.SetColor(index, true, practiceFlag, continueCounter);
            canvas.GetComponent<RankingSet>().rankingParent.SetActive(false);
        }
        while(true)
        {
            yield return null;
            float vertical = 0;
            while(!Input.GetKeyUp(keyConfig[0, 0])
                    && !Input.GetKeyUp(keyConfig[1, 0])
                    && !Input.GetKeyUp(KeyCode.Return)){
                float beforeVertical = vertical;
                vertical = Input.GetAxis("Vertical");
                if(waitTime > 0){
                    if(vertical == 0){
                        waitTime = 0;
                    }else{
                        waitTime--;
                    }
                }
                yield return null;
                if(Mathf.Abs(vertical) >= Mathf.Abs(beforeVertical) && vertical != 0){
                    if(waitTime <= 0){
                        waitTime = buttonWait;
                        if(vertical < 0 && vertical <= beforeVertical){
                            soundController.PlaySoundEffect(24);
                            index++;
                        }else if(vertical > 0 && vertical >= beforeVertical){
                            soundController.PlaySoundEffect(24);
                            index+=2;
                        }
                    }
                    index %= 3;
                    // In practice row 0 can't be selected: down from 2 and up from 1 both give 0,
                    // which is turned into 2.
                    if(practiceFlag && index == 0) {
                        index = 2;
                    }
                    pause.SetColor(index, true, practiceFlag, continueCounter);
                }
            };
            soundController.PlaySoundEffect(25);
            switch (index)
            {
            case 1:
                // Converts seconds to hundredths before storing, so 120.004 s becomes 12000.
                realTime = (int)System.Math.Round(realTime*100);
                rankingManager.AddTime(difficulty, spellCard, (int)realTime);
                StartCoroutine(GameStart());
                break;
            case 2:
                realTime = (int)System.Math.Round(realTime*100);
                rankingManager.AddTime(difficulty, spellCard, (int)realTime);
                if(practiceFlag){
                    soundController.PlayBgm(0);
                    StartCoroutine(SpellSelect());
                    index = practiceDanmakuIndex;
                }else{
                    StartCoroutine(TitleMenu());
                }
                break;
            case 0:
                yield return null;
                // With more than two continues used, the choice is refused and the menu loop
                // starts again; otherwise one is counted and the menu closes. Counters 0, 1 and 2
                // are accepted, giving three continues per run.
                if(continueCounter > 2){
                    continue;
                }
                continueCounter++;
                pause.menu.SetActive(false);
                break;
            }
            // Every accepted choice leaves the menu loop.
            break;
        }
        gameoverFlag = false;
        pauseFlag = false;
        gauss.Resolution = 0;
        score = continueCounter;
        yield return null;
    }


    /// <summary>
    /// Called when a stage is completed: practice runs reuse the game over menu, normal runs go to
    /// the clear screen.
    /// </summary>
    public void Clear(){
        if(practiceFlag){
            StartCoroutine(GameOver());
        }else{
            StartCoroutine(GameClear());
        }
    }

    /// <summary>
    /// Reads the remaining players and bombs before dropping stage, which also ends WaitingButton.
    /// It then loads ClearScene, computes the bonus, records the clear and the time, shows the
    /// results and the ranking entry, and returns to the title.
    /// </summary>
    public IEnumerator GameClear(){
        int finalPlayers = stage.GetComponent<StageBasic>().player.GetPlayers();
        int finalBombs = stage.GetComponent<StageBasic>().player.GetBombs();
        stage = null;
        sceneFlag = false;
        SceneManager.LoadScene("ClearScene");
        while(sceneFlag == false)yield return null;
        // Holds while the keyboard shot or bomb key is still down, unless Return is pressed.
        while((Input.GetKey(keyConfig[0, 0])  || Input.GetKey(keyConfig[0, 1]))
                && !Input.GetKeyDown(KeyCode.Return))yield return null;
        soundController.PlaySoundEffect(25);
        int bonusScore = 0;
        // Bonus scales with difficulty + 1. For example, difficulty 2 with 2 players and 1 bomb
        // left gives 2*20000*3 + 1*3000*3 = 129000.
        bonusScore += finalPlayers * 20000 * (difficulty+1);
        bonusScore += finalBombs * 3000 * (difficulty+1);
        // realTime is now in hundredths; SetRealTime gets it divided back into seconds.
        realTime = (int)System.Math.Round(realTime*100);
        int finalScore = score + bonusScore;
        rankingManager.AddClearCount(difficulty, spellCard);
        rankingManager.AddTime(difficulty, spellCard, (int)realTime);
        Clear clear = canvas.GetComponent<Clear>();
        clear.SetDifficulty(difficulty);
        clear.SetSpellCard(spellCardTable[spellCard]);
        clear.SetShot(shotId[0], shotId[1], shotId[2]);
        clear.SetTime(time);
        clear.SetRealTime(realTime/100f);
        clear.SetShotCount(shotCount);
        clear.SetBombCount(bombCount);
        clear.SetGraze(graze);
        clear.SetScore(score);
        clear.SetBonusScore(bonusScore);
        clear.SetFinalScore(finalScore);

        // Needs a new press followed by its release, so a confirm key already held when the
        // results appeared doesn't skip them.
        while(!Input.GetKeyDown(keyConfig[0, 0])
                && !Input.GetKeyDown(keyConfig[1, 0])
                && !Input.GetKeyDown(KeyCode.Return))yield return null;
        while(!Input.GetKeyUp(keyConfig[0, 0])
                && !Input.GetKeyUp(keyConfig[1, 0])
                && !Input.GetKeyUp(KeyCode.Return))yield return null;
        soundController.PlaySoundEffect(25);
        clear.parent.SetActive(false);
        yield return null;
        // The ranking entry uses the score including the bonus.
        rankingManager.SetRanking(difficulty, spellCard, finalScore, canvas.GetComponent<RankingSet>(), shotId);
        while(!canvas.GetComponent<RankingSet>().rankingFlag){
            yield return null;
        }
        score = 0;
        StartCoroutine(TitleMenu());
    }

    /// <summary>
    /// Waits for a confirm release and returns to the title.
    /// </summary>
    IEnumerator Unimplemented(){
        while(!Input.GetKeyUp(keyConfig[0, 0])
                && !Input.GetKeyUp(keyConfig[1, 0])
                && !Input.GetKeyUp(KeyCode.Return))
            yield return null;
        StartCoroutine(TitleMenu());
    }

    /// <summary>
    /// Marks the scene ready for the waiting coroutine and refreshes canvas, the FPS label,
    /// mainCamera and gauss from the new scene.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        sceneFlag = true;
        canvas = GameObject.FindGameObjectWithTag("Canvas");
        // The FPS label is looked up only when a tagged Canvas is found.
        if(canvas != null)
            fpsObj = canvas.transform.Find("FPS").gameObject;
        shoujokitouchuu.SetActive(false);
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        gauss = mainCamera.GetComponent<Gauss>();
    }

    /// <summary>
    /// Adds to the score and redraws it, raising and redrawing highScore when the score passes it.
    /// Ignored while no stage is set, such as outside a run.
    /// </summary>
    public void ScoreAdd(int addScore){
        if(stage == null) return;
        score += addScore;
        stage.GetComponent<StageBasic>().scores.GetComponent<ScoreDisplay>().ChangeScore(score);   
        if(score > highScore){
            highScore = score;
            stage.GetComponent<StageBasic>().highScores.GetComponent<ScoreDisplay>().ChangeScore(highScore);   
        }
    }
}

/*
 * Spawns one letter bubble for a PlayMaker-driven letter game and records what it spawned in FSM
 * variables. OnEnter normalises the target letter number and builds spawn lanes from the main
 * camera. LetterInitialize then picks either the target letter or a different random one, using
 * two counters so that a run of two identical kinds forces the other kind next.
 * GameObjectInstatiate builds the bubble in a fixed order: position, bubble root and themed skin,
 * 3D letter inside the skin, then white overlay inside the letter. The counters, previous lane and
 * isFirstEntry live in FSM variables, so they carry over between state entries.
 */
namespace Assets.Scripts.Lornetra.PMScripts.LastLevel
{
    using System.Collections.Generic;
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("Lornetra_LastLevel")]
    public class GetNeededLetter : FsmStateAction
    {
        /// <summary>
        /// Chooses the layout. True spawns bubbles past the right edge at one of three heights;
        /// false spawns them above the top edge at one of four horizontal lanes.
        /// </summary>
        public FsmBool isMovementFromRight = new FsmBool();

        /// <summary>
        /// Receives the bubble root created by GetSkin. After building, it is renamed to the 3D
        /// letter copy's name.
        /// </summary>
        public FsmGameObject storeLetterObject;

        public FsmGameObject parentBubbleGo;
        public FsmGameObject[] additionalObjects;

        /// <summary>
        /// 1-based index of the target letter in Alphabets. A value of -1 is turned into 1 on
        /// entry.
        /// </summary>
        public FsmInt neededLetterNum = new FsmInt();

        /// <summary>
        /// Counts consecutive target-letter spawns. It resets to 0 whenever a wrong letter is
        /// picked.
        /// </summary>
        public FsmInt rightCounter = new FsmInt();

        /// <summary>
        /// Counts consecutive non-target spawns. It resets to 0 whenever the target letter is
        /// picked.
        /// </summary>
        public FsmInt wrongCounter = new FsmInt();

        public FsmString currentLetter;

        public FsmTemplate flyingDownLetter;

        /// <summary>
        /// Lane index of the previous spawn. GetLetter writes it, and the position picker uses it
        /// to avoid the same lane twice in a row.
        /// </summary>
        public FsmInt prevSpawnPointIndex = new FsmInt();

        /// <summary>
        /// While true, the next spawn is always the target letter. It is cleared after that first
        /// spawn.
        /// </summary>
        public FsmBool isFirstEntry = true;

        private GameObject _currentLetterGo;
        private GameObject _neededParent;
        private GameObject _goSkin;
        private List<float> _spawnPoints;
        private Vector3 _currentPosition;
        /// <summary>
        /// Default local scale of the 3D letter inside its skin; GetLetter overrides it for some
        /// skin shapes.
        /// </summary>
        private readonly Vector3 _letterScale = new Vector3(0.8f, 0.8f, 1);
        private readonly Vector3 _bubbleScale = new Vector3(1.3f, 1.3f, 1);
        private int _spawnPointIndex;
        private int _randomIndex;
        private float _yPos;
        private float _xPos;
        /// <summary>
        /// World z given to every new bubble root.
        /// </summary>
        private const float zPos = -5000;
        /// <summary>
        /// Run length that forces the other kind of letter next.
        /// </summary>
        private const int maxCount = 2;
        /// <summary>
        /// Indexed by a letter's leading number minus one; the looked-up value selects which
        /// additionalObjects entry supplies skins. The list has 85 entries, so the leading number
        /// must be 1 to 85.
        /// </summary>
        private readonly List<int> _objectsIndexes = new List<int>
        {
            0, 3, 2, 1, 3, 4, 5, 1, 0, 3, 2, 0, 5, 1, 3, 0, 1, 2, 5, 0,
            5, 4, 1, 0, 3, 2, 4, 1, 5, 3, 0, 1, 0, 2, 9, 3, 1, 0, 5, 0,
            9, 9, 2, 3, 2, 5, 0, 0, 3, 1, 4, 2, 4, 1, 9, 4, 0, 3, 2, 4,
            1, 4, 0, 9, 9, 3, 9, 1, 9, 2, 5, 3, 9, 9, 9, 1, 9, 9, 9, 3,
            9, 0, 4, 5, 1
        };

        public override void OnEnter()
		{
            // Maps -1 to 1 so the 1-based letter lookups below receive index 1.
            if (this.neededLetterNum.Value == -1)
            {
                this.neededLetterNum.Value = 1;
            }

		    // Lanes are rebuilt from the current camera on every entry, so a change in camera size
		    // or aspect takes effect on the next spawn.
		    this._spawnPoints = GetCorrectPos(this.isMovementFromRight.Value);
            this.LetterInitialize();
			Finish();
		}

        /// <summary>
        /// The first entry forces the target letter. After that, maxCount target letters in a row
        /// force a wrong one, and maxCount wrong ones force the target. Otherwise a wrong letter is
        /// chosen when Random.value is below 0.6.
        /// </summary>
        private void LetterInitialize()
        {
            if (this.isFirstEntry.Value)
            {
                this.GetRightLetter();
                this.GameObjectInstatiate();
                this.isFirstEntry.Value = false;
            }
            else
            {
                // Trace: target, then target leaves rightCounter at 2, so the third spawn is wrong
                // and rightCounter drops to 0.
                if (this.rightCounter.Value == maxCount)
                {
                    this.GetWrongLetter();
                }
                else if (this.wrongCounter.Value == maxCount)
                {
                    this.GetRightLetter();
                }
                else
                {
                    var rnd = UnityEngine.Random.value;
                    if (rnd < 0.6f)
                    {
                        this.GetWrongLetter();
                    }
                    else
                    {
                        this.GetRightLetter();
                    }
                }

                // Only the letter choice differs between branches; both paths build the object the
                // same way.
                this.GameObjectInstatiate();
            }
        }
        
        /// <summary>
        /// Sets currentLetter to the target and updates both counters so the run rules in
        /// LetterInitialize see this pick.
        /// </summary>
        private void GetRightLetter()
        {
            this.currentLetter.Value = Alphabets.instance.getLetter(neededLetterNum.Value);
            this.rightCounter.Value += 1;
            this.wrongCounter.Value = 0;
        }

        private void GetWrongLetter()
        {
            // Random.Range with int bounds excludes the upper bound, so the draw is 1 to
            // AlphabetLength, matching the 1-based getLetter index.
            do
            {
                // The loop keeps drawing until it differs from the target and never ends if no
                // other value is possible.
                this._randomIndex = UnityEngine.Random.Range(1, Alphabets.instance.AlphabetLength + 1);
            }
            while (this._randomIndex == this.neededLetterNum.Value);

            this.currentLetter.Value = Alphabets.instance.getLetter(this._randomIndex);

            this.wrongCounter.Value += 1;
            this.rightCounter.Value = 0;
        }

        private void GameObjectInstatiate()
        {
            // Nothing is built when no 3D letter prefab exists for currentLetter, but the counters
            // were already updated by the pick.
            if (Resources.Load<GameObject>("PREFABS/MiniGames/BubblesGame/3DLetters/" + this.currentLetter.Value) != null)
            {
                // Order matters: GetSkin uses the position, GetLetter parents to the new skin, and
                // GetWhiteLetter parents to the new letter.
                this.GetPositionForInstantiateObject();
                this.GetSkin();
                this.GetLetter();
                this.GetWhiteLetter();

                // Instantiated copies carry the prefab name plus "(Clone)", so the bubble root
                // ends up named that way.
                this.storeLetterObject.Value.name = this._currentLetterGo.name;
            }
        }

        /// <summary>
        /// Picks a random lane and places the bubble 200 units beyond the screen edge. With
        /// orthographicSize 384 and aspect 4/3, a right-side spawn gets x = 512 + 200 = 712 and a
        /// top spawn gets y = 584. A lane equal to the previous one is redrawn, so at least two
        /// lanes are needed for this to end.
        /// </summary>
        private void GetPositionForInstantiateObject()
        {
            if (this.isMovementFromRight.Value)
            {
                this._spawnPointIndex = UnityEngine.Random.Range(0, this._spawnPoints.Count);
                this._yPos = this._spawnPoints[this._spawnPointIndex];
                this._xPos = Camera.main.orthographicSize * Camera.main.aspect + 200;
                this._currentPosition = new Vector3(this._xPos, this._yPos, zPos);
            }
            else
            {
                this._spawnPointIndex = UnityEngine.Random.Range(0, this._spawnPoints.Count);
                this._xPos = this._spawnPoints[this._spawnPointIndex];
                this._yPos = Camera.main.orthographicSize + 200;
                this._currentPosition = new Vector3(this._xPos, this._yPos, zPos);
            }

            // Если предыдущая точка спавна равна нынешней
            if (this._spawnPointIndex == this.prevSpawnPointIndex.Value)
            {
                // Рекурсия
                this.GetPositionForInstantiateObject();
            }
        }

        /// <summary>
        /// Adds the flat overlay as a child of the 3D letter, using the per-letter offset and scale
        /// lookups below. It must run after GetLetter has set _currentLetterGo.
        /// </summary>
        private void GetWhiteLetter()
        {
            var whiteLetterGo = Resources.Load<GameObject>("PREFABS/MiniGames/BubblesGame/WhiteLetters/" + this.currentLetter.Value);
            whiteLetterGo = Object.Instantiate(whiteLetterGo, Vector3.zero, Quaternion.identity);
            whiteLetterGo.transform.SetParent(this._currentLetterGo.transform);
            whiteLetterGo.transform.localPosition = this.GetOffsetForWhiteLetter(this.currentLetter.Value);
            whiteLetterGo.transform.localScale = this.GetScaleForWhiteLetter(this.currentLetter.Value);
        }

        /// <summary>
        /// Creates the 3D letter under the current skin. Skin names are checked in the order HEART,
        /// TREUG, FLOWER, CLOUD, and the first match sets position and a smaller scale. Other skins
        /// keep _letterScale at local (0, 0, -10).
        /// </summary>
        private void GetLetter()
        {
           var letterGo = Resources.Load<GameObject>("PREFABS/MiniGames/BubblesGame/3DLetters/" + this.currentLetter.Value);
           this._currentLetterGo = Object.Instantiate(letterGo, Vector3.zero, Quaternion.identity);
           this._currentLetterGo.transform.SetParent(this._goSkin.transform);
           this._currentLetterGo.transform.localScale = this._letterScale;

           if (this._goSkin.name.Contains("HEART"))
           {
               this._currentLetterGo.transform.localPosition = new Vector3(0, 10, -10);
               this._currentLetterGo.transform.localScale = new Vector3(0.6f, 0.6f, 1);
           }
           else if (this._goSkin.name.Contains("TREUG"))
           {
               this._currentLetterGo.transform.localPosition = new Vector3(0, -28f, -10);
               this._currentLetterGo.transform.localScale = new Vector3(0.6f, 0.6f, 1);
           }
           else if (this._goSkin.name.Contains("FLOWER"))
           {
               this._currentLetterGo.transform.localPosition = new Vector3(0, 0, -10);
               this._currentLetterGo.transform.localScale = new Vector3(0.7f, 0.7f, 1);
           }
           else if (this._goSkin.name.Contains("CLOUD"))
           {
               this._currentLetterGo.transform.localPosition = new Vector3(0, 0, -10);
               this._currentLetterGo.transform.localScale = new Vector3(0.65f, 0.65f, 1);
           }
           else
           {
               this._currentLetterGo.transform.localPosition = new Vector3(0, 0, -10);
            }

           // The lane is recorded only here, after a full build, and the next spawn's repeat check
           // compares against it.
           this.prevSpawnPointIndex.Value = this._spawnPointIndex;
        }

        /// <summary>
        /// Builds the bubble root from the BubbleParent prefab at the chosen position. It gives the
        /// root's PlayMakerFSM the flyingDownLetter template and a trigger circle collider of
        /// radius 100, then copies a themed skin under it.
        /// </summary>
        private void GetSkin()
        {
            var bublePref = Resources.Load<GameObject>("PREFABS/MiniGames/BubblesGame/Bubbles/BubbleParent");
            this.storeLetterObject.Value
                          = Object.Instantiate(bublePref, this._currentPosition, Quaternion.identity);
            this.storeLetterObject.Value.transform.SetParent(this.parentBubbleGo.Value.transform);

            this.storeLetterObject.Value.GetComponent<PlayMakerFSM>().SetFsmTemplate(this.flyingDownLetter);
            this.storeLetterObject.Value.GetComponent<CircleCollider2D>().isTrigger = true;
            this.storeLetterObject.Value.GetComponent<CircleCollider2D>().radius = 100;
            this.storeLetterObject.Value.transform.localScale = new Vector3(2, 2, 0.01f);
            // Fixed path: the root's first child's fourth child becomes the skin's parent, so the
            // prefab must have that hierarchy.
            this._neededParent = this.storeLetterObject.Value.transform.GetChild(0).GetChild(3).gameObject;

            // With an empty additionalObjects array no new skin is made, and _goSkin keeps
            // whatever it held before.
            if (this.additionalObjects.Length != 0)
            {
                // Изменяем для корректного доступа
                var letterIndex = this.neededLetterNum.Value - 1;
                // Only a neededLetterNum of 0 reaches this branch; it is then treated like 1.
                if (letterIndex == -1)
                {
                    letterIndex = 0;
                }

                // Получаем номер буквы из занимаемой позиции
                var charater = Alphabets.instance.GetCharactersByCurrentLanguage();
                // letterIndex + 1 equals neededLetterNum (or 1), so the list is read at the letter
                // number. The text before the first '_' must parse as an integer; for example,
                // "7_..." gives 7, which reads table index 6.
                var characterNum = charater[letterIndex + 1].Split('_')[0];

                // Используем номер буквы для получения соответствующего тематического геймобъекта
                var goSkinIndex = this._objectsIndexes[int.Parse(characterNum) - 1];

                // The skin theme follows the target letter, not currentLetter, so a wrong letter
                // is shown on the target's themed skin.
                var neededSkins = this.additionalObjects[goSkinIndex].Value;
                // One child of the chosen holder is picked at random and copied, so the holder
                // needs at least one child.
                var skinRandomIndex = UnityEngine.Random.Range(0, neededSkins.transform.childCount);
                var neededGoSkin = neededSkins.transform.GetChild(skinRandomIndex).gameObject;
                this._goSkin = Object.Instantiate(neededGoSkin, Vector3.zero, Quaternion.identity);
                this._goSkin.transform.SetParent(this._neededParent.transform);
                this._goSkin.transform.localScale = this._bubbleScale;
                // Local z 100 for the skin, compared with -10 for the letter and 5 for the
                // overlay.
                this._goSkin.transform.localPosition = new Vector3(0, 0, 100);
            }
        }

        /// <summary>
        /// True when currentPos lies strictly within 150 of prevPos. For prevPos 100, that is the
        /// open range (-50, 250).
        /// </summary>
        private bool IsAreaContainsInt(float prevPos, float currentPos)
        {
            return (prevPos - 150 < currentPos) && (prevPos + 150 > currentPos);
        }

        /// <summary>
        /// Overlay offset inside the 3D letter. Unlisted letters get (0, 0, 5), and every case
        /// keeps z at 5.
        /// </summary>
        private Vector3 GetOffsetForWhiteLetter(string letterName)
        {
            switch (letterName)
            {
                case "D'":
                    return new Vector3(0, 24, 5);
                case "B'":
                    return new Vector3(-15, 0, 5);
                case "P":
                    return new Vector3(-69, 0, 5);
                case "F":
                    return new Vector3(-12, 0, 5);
                case "U'":
                    return new Vector3(-28, 0, 5);
                case "CH":
                    return new Vector3(72, 0, 5);
                case "J'":
                    return new Vector3(0, -27, 5);
                case "K":
                    return new Vector3(-69.5f, 0, 5);
                case "G'":
                    return new Vector3(-49.8f, -4, 5);
                case "YO":
                    return new Vector3(-16, -40, 5);
                case "SHH":
                    return new Vector3(0, -16, 5);
                case "YA":
                    return new Vector3(7, 0, 5);
                case "YU":
                    return new Vector3(53, 0, 5);
                case "R":
                    return new Vector3(7, 0, 5);
                case "O..":
                    return new Vector3(0, -33, 5);
                case "U..":
                    return new Vector3(0, -50, 5);
                case "A..":
                    return new Vector3(0, -42, 5);
                case "N~":
                    return new Vector3(0, -11, 5);
            }

            return new Vector3(0, 0, 5);
        }

        /// <summary>
        /// Overlay scale. Unlisted letters get 0.35 on both axes, and z is 1 in every case.
        /// </summary>
        private Vector3 GetScaleForWhiteLetter(string letterName)
        {
            switch (letterName)
            {
                case "G":
                    return new Vector3(0.33f, 0.33f, 1);
                case "F":
                    return new Vector3(0.38f, 0.35f, 1);
                case "W":
                    return new Vector3(0.33f, 0.33f, 1);
                case "I":
                    return new Vector3(0.43f, 0.34f, 1);
                case "J":
                    return new Vector3(0.35f, 0.33f, 1);
                case "S":
                    return new Vector3(0.35f, 0.33f, 1);
                case "U":
                    return new Vector3(0.34f, 0.34f, 1);
                case "A..":
                    return new Vector3(0.35f, 0.33f, 1);
                case "O..":
                    return new Vector3(0.35f, 0.33f, 1);
                case "U..":
                    return new Vector3(0.35f, 0.33f, 1);
                case "N~":
                    return new Vector3(0.35f, 0.34f, 1);
            }

            return new Vector3(0.35f, 0.35f, 1);
        }

        /// <summary>
        /// orthographicSize is half the view height, and multiplying it by aspect gives half the
        /// width. With true, it returns three heights at -h/1.7, 0 and h/1.7; for example, h = 384
        /// gives about -225.9, 0 and 225.9.
        /// </summary>
        private List<float> GetCorrectPos(bool isXPos)
        {
            var worldScreenHeight = Camera.main.orthographicSize;
            var worldScreenWidth = Camera.main.aspect * worldScreenHeight;

            if (isXPos)
            {
                var step = worldScreenHeight / 1.7f;
                var spawnPoints = new List<float>
                                  {
                                      -step,
                                      0,
                                      step
                                  };

                return spawnPoints;
            }
            else
            {
                // Splits the full width into four equal columns and returns their centres, though
                // not in left-to-right order. A half width of 512 gives sizeStep 256 and lanes
                // -128, -384, 128 and 384.
                var sizeStep = worldScreenWidth / 2f;
                var spawnPoints = new List<float>
                                  {
                                      -sizeStep / 2,
                                      -(sizeStep / 2 + sizeStep),
                                      sizeStep / 2,
                                      sizeStep / 2 + sizeStep
                                  };

                return spawnPoints;
            }
        }
    }
}

/*
 * Builds one round of the boxes mini-game. It loads the character chosen by letter and character
 * number, then creates one box per spelling group (syllables, or single letters in one-char mode),
 * with hyphens as small pieces and spaces as gaps. The boxes are laid out as a centred row along
 * the bottom of the orthographic camera, and each gets a staggered entrance time through its
 * PlayMaker variables. The character is scaled to fill the space above the row. AddLetter fills
 * the boxes and collects the letters in _letters, whose timings are set once the row exists. The
 * total duration goes to storeWaitTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Lornetra;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
 
 
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Boxes")]
	public class ABC_Boxes_Init : FsmStateAction
	{
		/// <summary>
		/// Receives the delay, in seconds, before the next state may start; it equals the moment at
		/// which every letter's WaitTime plus WaitTime2 ends.
		/// </summary>
		public FsmFloat storeWaitTime;
		public FsmInt letterNum;
		public FsmInt persNum;
		public FsmGameObject mainObjBoxes;
		public FsmGameObject parentForCreated;
		public FsmGameObject storePers;
		public FsmGameObject storeScenario;
		public FsmGameObject storeParts;
		public FsmGameObject defice;
		public FsmGameObject boxPar;
		public GameObject loaderTexScenar;

		//Данные
		private Alphabets _alp;
		private const string PersPath = "PREFABS/MiniGames/BoxesGame/CharactersPuzzle/";
		private const string ShadowPath = "PREFABS/MiniGames/BoxesGame/Boxes/Shadows/";
		private const string _boxesPath = "PREFABS/MiniGames/BoxesGame/Boxes/BOX_";
		/// <summary>
		/// Filled by AddLetter in creation order, which runs left to right over the boxes; the
		/// index drives each letter's staggered wait times.
		/// </summary>
		private readonly List<GameObject> _letters = new List<GameObject>();
		private bool _oneCharMode;

		//Основной метод
		public override void OnEnter()
		{
			// Cleared first so that entering the state again does not keep letters from the
			// previous round.
			_letters.Clear();
			//Подготовка данных
			_alp = Alphabets.instance;
			// persNum is 1-based, so persNum 1 takes the first character index listed for the
			// letter.
			var persIndex = _alp.getPerses(letterNum.Value)[persNum.Value - 1];
			var persName = _alp.Perses[persIndex];
			_oneCharMode = _alp.OneCharMode;
			List<string> spellPers; //Листсостящий или из букв или из слогов. 
			List<string> transkriptionPers; //транскрипция листсостящего 
			// In syllable mode each spellPers entry is a syllable whose letters are separated by
			// '/', and transkriptionPers gives one sound name per entry; in one-char mode both
			// lists are the same letter list.
			if (!_oneCharMode)
			{
				spellPers = _alp.getSyllablesSpell(persIndex);
				transkriptionPers = _alp.getTranskription(persIndex);
			}
			else
			{
				spellPers = _alp.getSpell(persIndex);
				transkriptionPers = spellPers;
			}
			//Подготовка героя
			var pers = Object.Instantiate(Resources.Load<GameObject>(PersPath + persName));
			// Unity appends "(Clone)" (7 characters) to instantiated objects; cutting it makes the
			// name equal to the prefab name.
			pers.name = pers.name.Substring(0, pers.name.Length - 7);
			// The character prefab must have at least three children in this order: character,
			// parts, scenario.
			storePers.Value = pers.transform.GetChild(0).gameObject;
			storeParts.Value = pers.transform.GetChild(1).gameObject;
			storeScenario.Value = pers.transform.GetChild(2).gameObject;

			pers.SetActive(true);
			pers.transform.SetParent(mainObjBoxes.Value.transform);

			//Задержки анимаций
			const float betweenDelayFadeIn = 0.7f;
			const float inDelay = 0.15f;
			// One-char mode waits 0.5 s for the character instead of 1.15 s; this value feeds the
			// letter wait times and storeWaitTime.
			var persWaitTime = _oneCharMode ? 0.5f : 1.15f;
			const float scenarWaitTime = 0.1f;
			const float lettAnimStartDelay = 0.15f;
			const float additionDelay = 0.5f;
			// Random.Range with int bounds excludes the upper one, so animVariant is 1 or 2 and
			// picks one of two entrance animations.
			var animVariant = Random.Range(1, 3);
			var inAnimName = "Box_In_" + animVariant;
			var inAnimName2 = "BoxXX_In_" + animVariant;
			// A second random choice, independent of animVariant, picks the action animation;
			// boxes with a third letter slot use the BoxXX_ variants.
			var actName = Random.value < 0.5f ? "Prig" : "Skok";
			var actName2 = "BoxXX_" + actName;
			var actName1 = "Box_" + actName;


			//Размер коробки 375 пикселей
			//Размер смещения = размер коробки * 1.3      (2 пол коробки и еще немного)
			//Размер смещения дефиса = 0.5 (1 пол коробки) + 0.1 (немного)
			//Смещение пробела = 0.66;

			//Ширины коробок
			const float widthBox1 = 1f;
			const float widthBox2 = 1.56f;
			const float widthBox3 = 1.87f;
			const float widthBox4 = 2.1f;
			const float widthBox5 = 2.3f;
			const float widthBox6 = 2.58f;
			const float widthBox7 = 2.85f;

			const float widthDefice = 0.5f;
			const float widthSpace = 0.66f;

			// sumWidth is counted in box units, where a one-letter box is 1; it is turned into
			// world units through widthBox and scale.
			var sumWidth = 0f;
			const float widthBox = 375f;
			const float offsetBoxPart = 1.3f;

			//Данные коробок
			var boxes = new List<Transform>();
			var colSize = new List<float>();
			//Подготовка данных для коробок
			var oldColor = -1;
			foreach (var c in spellPers)
			{
				if (c == "-")
				{
					sumWidth += widthDefice;
					Transform defTr = Object.Instantiate(defice.Value).transform;
					defTr.name = "-";
					boxes.Add(defTr);
					colSize.Add(widthDefice);
					continue;
				}

				if (c == " ")
				{
					sumWidth += widthSpace;
					colSize.Add(widthSpace);
					boxes.Add(null);
					continue;
				}
				var letters = _alp.DivideWordToLetters(c, '/');
				var count = letters.Count;
				// Box width grows less than linearly with letter count: two letters take 1.56
				// units rather than 2, and seven or more letters all use 2.85.
				var addWidth = count == 1
							? widthBox1
							: count == 2
								  ? widthBox2
								  : count == 3
										? widthBox3
										: count == 4
											  ? widthBox4
											  : count == 5
													? widthBox5
													: count == 6 ? widthBox6 : widthBox7;
				sumWidth += addWidth; //Равно количеству коробок!
				colSize.Add(addWidth);
				// Excluded colours are the ones listed for the first letter's colour (split on
				// '_') plus the previous box's colour, so neighbouring boxes never match. Colours
				// are drawn from 1 to 6 until an allowed one comes up. oldColor starts at -1, so
				// the first box only avoids the listed colours.
				var badColors = _alp.BadColors[_alp.LetterColor[letters[0]]];
				var separete = _alp.DivideWordToLetters(badColors, '_');
				separete.Add(oldColor.ToString());
				do
				{
					oldColor = Random.Range(1, 7);
				}
				while (separete.Contains(oldColor.ToString()));
				// The prefab path encodes letter count and colour; for example, count 2 and colour
				// 4 loads BOX_2_4.
				var box = Object.Instantiate(Resources.Load<GameObject>(_boxesPath + count + "_" + oldColor)).transform;
				box.name = "BOX";
				for (var k = 0; k < letters.Count; k++)
				{
					// Each letter goes into the matching slot Letter_Control_1, _2 and so on, and
					// one-char mode lowers each slot by 10 units.
					var letterTrans = box.gameObject.FindChild("Letter_Control_" + (k + 1)).transform;
					if (_oneCharMode)
						letterTrans.localPosition += Vector3.down * 10f;
					AddLetter(letters[k], letterTrans);
				}
				boxes.Add(box); //Добавляем
			}
			//Подготовка данных для создания коробок и объектов
			var cameraH = Camera.main.orthographicSize;
			var cameraW = cameraH * Camera.main.aspect * 2;
			// scale makes the row fill the camera width, capped at 1.3. Example: cameraH 768 with
			// aspect 4:3 gives cameraW 2048. Three one-letter boxes give sumWidth 3, so 2048 / 3 /
			// 375 ≈ 1.82, which is capped to 1.3.
			var scale = Mathf.Min(cameraW / sumWidth / widthBox, offsetBoxPart); //узелок
			// The first box centre sits half a box above the bottom edge. Its x is -(sumWidth -
			// colSize[0]) * 375 * scale / 2, which puts the centre of the whole row at x = 0.
			var startPos = (Vector3.down * (cameraH - scale * widthBox / 2))
						+ (Vector3.left * (sumWidth - colSize[0]) * widthBox * scale / 2)
						+ (Vector3.back * 1000f);
			//Создаем
			for (var i = 0; i < boxes.Count; i++)
			{
				if (boxes[i] == null)
				{
					// Each step moves right by half the current column plus half the next, so
					// neighbours meet edge to edge; a space only advances the position and creates
					// nothing.
					startPos += Vector3.right * widthBox * (colSize[i] + colSize[i + 1]) * scale / 2;
					continue;
				}
				var container = new GameObject().transform;
				container.position = startPos;
				// The last column has no neighbour to its right, so the advance is skipped for it.
				if (i != boxes.Count - 1)
					startPos += Vector3.right * widthBox * (colSize[i] + colSize[i + 1]) * scale / 2;
				container.localScale = new Vector3(scale, scale, 1);
				container.name = "Container_" + spellPers[i];
				//Наполняем
				Transform boxPart = Object.Instantiate(boxPar.Value).transform;
				boxPart.parent = container;
				boxPart.localScale = Vector3.one;
				boxPart.localPosition = Vector3.zero;
				boxes[i].parent = boxPart;
				boxes[i].localPosition = Vector3.zero;
				// Raises the box part 3860 units inside its container, while the container stays
				// at the row position.
				boxes[i].parent.localPosition += Vector3.up * 3860f;
				boxes[i].localScale = Vector3.one;
				// A hyphen piece is shrunk to a quarter and, further down, moved 50 units lower;
				// it gets none of the box FSM variables.
				if (boxes[i].name == "-")
					boxes[i].localScale = Vector3.one / 4f;

				container.gameObject.AddComponent<EmptyGO_Destroyer>();
				container.parent = parentForCreated.Value.transform;
				boxPart.GetComponent<Animation>().enabled = true;
				//PlayMaker Variables
				var fsm = boxPart.GetComponent<PlayMakerFSM>();
				// Entrance times are staggered 0.15 s per column after a 0.7 s lead, plus up to
				// 0.1 s of jitter; for example, column 2 waits 1.0–1.1 s. Spaces also take an
				// index, so they leave a time gap.
				fsm.FsmVariables.GetFsmFloat("WaitTime").Value = betweenDelayFadeIn + (inDelay * i) + Random.Range(0f, 0.1f);
				// A Letter_Control_3 slot anywhere under the box part selects the BoxXX_ animation
				// names.
				fsm.FsmVariables.GetFsmString("AnimName").Value = boxPart.gameObject.FindChild("Letter_Control_3") != null ? inAnimName2 : inAnimName;
				fsm.FsmVariables.GetFsmString("PrigName").Value = boxPart.gameObject.FindChild("Letter_Control_3") != null ? actName2 : actName1;
				if (boxes[i].name != "-")
				{
					fsm.FsmVariables.GetFsmGameObject("Ten_GO").Value = boxes[i].gameObject.FindChild("TEN_BOX");
					fsm.FsmVariables.GetFsmGameObject("Box_Tex_GO").Value = boxes[i].gameObject.FindChild("BOX").transform.GetChild(0).gameObject;
					// countNeeded is the number of PlayMakerFSM components under the box part,
					// minus one, halved with integer division; for example, 5 components give 2.
					fsm.FsmVariables.GetFsmInt("countNeeded").Value = (boxPart.GetComponentsInChildren<PlayMakerFSM>().Length - 1) / 2;
				}
				else
					boxes[i].transform.localPosition += Vector3.down * 50f;
				//Подготовка тени
				var mark = boxes[i].gameObject.FindChild("Marka");
				if (mark != null)
				{
					mark.GetComponent<MeshRenderer>().enabled = !_oneCharMode;	//Если режим букв марка не показывается!
					if (!_oneCharMode) //Если режим букв - марка не присутствует вообще!
					{
						if (mark.transform.childCount > 1)
						{
							// Shadows are gathered first so that GenerateMesh measures their final
							// extent.
							DrawLettersTogether(mark.transform);
						}
						GenerateMesh(mark);
						// transkriptionPers is indexed by the same i as spellPers, so each
						// syllable gets its own sound name.
						mark.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmString("SyllableSoundName").Value = transkriptionPers[i];	//Читаем транскрипцию для слога если имеется
						if (mark.transform.childCount > 1)		//Настраиваем тень для слогов
						{
							// Spreads the shadow letters evenly across the box. Each width is the
							// LETTER bounds times 1.7, the remaining box width is split into equal
							// gaps, and the centres follow one another. Example: a box width of
							// 300 and two letters of width 100 give a gap of 100 and centres at
							// min.x + 50 and min.x + 250.
							var bounds = GetBoundsSize.Instance.GetBounds(boxes[i]);
							var markWidth = new float[mark.transform.childCount];
							var markWidthAll = 0f;
							for (var k = 0; k < markWidth.Length; k++)
							{
								markWidth[k] = GetBoundsSize.Instance.GetBounds(mark.transform.GetChild(k), "LETTER").size.x * 1.7f;//Вычисляем ширину каждой буквы - восстанавливаем из поворота слайдера
								markWidthAll += markWidth[k];
							}
							var insideWidth = (bounds.size.x - markWidthAll) / (mark.transform.childCount - 1);
							var posToSetWidthArr = new float[markWidth.Length];
							posToSetWidthArr[0] = bounds.min.x + (markWidth[0] / 2);
							for (var k = 1; k < mark.transform.childCount; k++)
							{
								posToSetWidthArr[k] = posToSetWidthArr[k - 1] + ((markWidth[k - 1] + markWidth[k]) / 2) + insideWidth;
							}

							for (var k = 0; k < mark.transform.childCount; k++)
							{
								var markTr = mark.transform.GetChild(k).GetChild(0);
								var fsmVar = markTr.GetChild(0).GetComponent<PlayMakerFSM>().FsmVariables.GetFsmFloat("XPosForJump");
								// XPosForJump receives the distance from the letter's current x to
								// its target centre, multiplied by the parent's world x scale.
								fsmVar.Value = (posToSetWidthArr[k] - markTr.position.x) * markTr.parent.lossyScale.x;
							}
						}
					}
				}
			}
			// Letters start after every box has entered and the character and scenario waits have
			// passed, then follow each other 0.15 s apart. WaitTime2 counts down by the same step,
			// so WaitTime + WaitTime2 is equal for every letter and matches storeWaitTime.
			// Example: syllable mode, 2 columns, 3 letters gives WaitTime 2.25/2.40/2.55 and
			// WaitTime2 0.95/0.80/0.65, each pair summing to 3.2.
			for (var k = 0; k < _letters.Count; k++)
			{
				var fsm = _letters[k].transform.GetChild(0).GetComponent<PlayMakerFSM>();
				fsm.FsmVariables.GetFsmFloat("WaitTime").Value = betweenDelayFadeIn + (inDelay * spellPers.Count) + persWaitTime + scenarWaitTime + (lettAnimStartDelay * k);
				fsm.FsmVariables.GetFsmFloat("WaitTime2").Value = lettAnimStartDelay * (_letters.Count - k) + additionDelay;
			}
			//Настраиваем сценарий
			var boundBoxSize = GetBoundsSize.Instance.GetBounds(boxes[0]).size.y;
			var scenarPersBound = GetBoundsSize.Instance.Add(GetBoundsSize.Instance.GetBoundsAll(pers.transform.GetChild(0)), GetBoundsSize.Instance.GetBoundsAll(pers.transform.GetChild(1)));
			// The free area runs vertically from -cameraH + box height to cameraH, so its centre
			// is at half the box height; subtracting the scaled bounds centre puts the character's
			// centre there.
			var scenarPos = (Vector2.up * boundBoxSize / 2);
			var maxObjectScenarSize = new Vector2(cameraW - 50, cameraH * 2 - boundBoxSize - 50);
			var scaleScenarW = maxObjectScenarSize.x / scenarPersBound.size.x;
			var scaleScenarH = maxObjectScenarSize.y / scenarPersBound.size.y;
			var scaleScenarF = Mathf.Min(scaleScenarW, scaleScenarH);
			scenarPersBound.center *= scaleScenarF;
			scenarPersBound.size *= scaleScenarF;
			scenarPos -= (Vector2)scenarPersBound.center;
			var localScaletmp = pers.transform.localScale;
			localScaletmp *= scaleScenarF;
			localScaletmp.z = localScaletmp.z / scaleScenarF;  //Перенос по z перед не работает, так как там теневые объекты, настроенные под 1 Scale.z !
			pers.transform.localScale = localScaletmp;
			// Only x and y are replaced; the existing z position is kept.
			pers.transform.localPosition = (Vector3)scenarPos + Vector3.forward * pers.transform.localPosition.z;
			//Устанавливаем задержку старта анимации следующего стейта
			storeWaitTime.Value = spellPers.Count * inDelay + betweenDelayFadeIn + persWaitTime + scenarWaitTime + additionDelay + (lettAnimStartDelay * _letters.Count);
			//Все, заканчиваем создание
			Finish();
		}

		/// <summary>
		/// Closes gaps between neighbouring shadow letters that are wider than 30 units times the
		/// parent's world x scale. For each such pair, every letter to the left moves right by the
		/// excess, so the group gathers toward the rightmost letter. Bounds are measured only once,
		/// which works because at step k the letters from k+1 on have not moved yet. Example: gaps
		/// of 50 and 10 with a minimum of 30 move letter 0 right by 20 and leave the second gap as
		/// it is.
		/// </summary>
		private void DrawLettersTogether(Transform t)
		{
			const float minDist = 30f;
			var realMinDist = minDist * t.lossyScale.x;
			var trans = new Transform[t.childCount];
			for (var i = 0; i < t.childCount; i++)
				trans[i] = t.GetChild(i);
			var bounds = new Bounds[trans.Length];
			for (var i = 0; i < t.childCount; i++)
				bounds[i] = GetBoundsSize.Instance.GetBounds(trans[i], "Shadow");
			for (var k = 0; k < trans.Length - 1; k++)
			{
				var dist = bounds[k + 1].min.x - bounds[k].max.x;
				if (dist > realMinDist)
					for (var i = 0; i <= k; i++)
						trans[i].transform.position += Vector3.right * (dist - realMinDist);
			}
		}

		/// <summary>
		/// Builds a horizontal strip mesh behind the shadow letters, as wide as they are in the
		/// mark's local units and 226.6 units high. The strip has countV + 2 quads: a left cap,
		/// countV middle segments and a mirrored right cap, each 77 * 0.333 wide. Example: a local
		/// width of 300 gives countV = (int)(300 / 77 / 0.333) + 2 = 13, so 15 quads, 60 vertices
		/// and 90 triangle indices.
		/// </summary>
		private void GenerateMesh(GameObject mark)			//Генератор меша
		{
			var boundMark = GetBoundsSize.Instance.GetBounds(mark.transform, "Shadow");
			var boundMarkSize = boundMark.size;
			boundMarkSize.x /= mark.transform.lossyScale.x;
			boundMarkSize.y /= mark.transform.lossyScale.y;
			const float bonusGranesForWidth = 0.333f;
			const float bonusGranseForHeigth = 0.333f;
			var circParamHWOrigin = new Vector2(77f, 226.6f);
			var countV = (int)(boundMarkSize.x / circParamHWOrigin.x / bonusGranesForWidth) + 2;

			var vertices = new Vector3[countV * 4 + 8];
			var triangles = new int[countV * 6 + 12];
			var uv = new Vector2[countV * 4 + 8];
			vertices[0] = (Vector3.left * circParamHWOrigin.x * ((bonusGranseForHeigth * countV / 2) + bonusGranesForWidth))
					   + (Vector3.down * circParamHWOrigin.y / 2);
			vertices[1] = vertices[0] + (Vector3.up * circParamHWOrigin.y);
			vertices[2] = (Vector3.left * circParamHWOrigin.x * bonusGranseForHeigth * countV / 2)
					   + (Vector3.down * circParamHWOrigin.y / 2);
			vertices[3] = vertices[0] + (Vector3.up * circParamHWOrigin.y);

			//4-ки
			for (var k = 0; k < countV + 1; k++)
			{
				vertices[(k * 4) + 2] = (Vector3.left * circParamHWOrigin.x * bonusGranseForHeigth * ((countV / 2f) - k)) + (Vector3.down * circParamHWOrigin.y / 2);
				vertices[(k * 4) + 3] = (Vector3.left * circParamHWOrigin.x * bonusGranseForHeigth * ((countV / 2f) - k)) + (Vector3.up * circParamHWOrigin.y / 2);
				vertices[(k * 4) + 4] = vertices[(k * 4) + 2];
				vertices[(k * 4) + 5] = vertices[(k * 4) + 3];
			}
			// The right cap mirrors the left cap through the origin, so the strip is centred on x
			// = 0.
			vertices[(countV * 4) + 4] = -vertices[3];
			vertices[(countV * 4) + 5] = -vertices[2];
			vertices[(countV * 4) + 6] = -vertices[1];
			vertices[(countV * 4) + 7] = -vertices[0];
			//uv-шки
			uv[0] = Vector2.zero;
			uv[1] = Vector2.up;
			uv[2] = Vector2.right * bonusGranesForWidth;
			uv[3] = Vector2.up + uv[2];
			uv[uv.Length - 2] = Vector2.right;
			uv[uv.Length - 1] = Vector2.one;
			uv[uv.Length - 3] = Vector2.one - uv[2];
			uv[uv.Length - 4] = Vector2.right - uv[2];
			for (var i = 4; i < uv.Length - 4; i++)
				uv[i] = new Vector2((1 - (2 * ((i / 2) % 2))) * bonusGranesForWidth + (i / 2 % 2), i % 2);
			//Вершины и треугольники

			for (var k = 0; k < countV + 2; k++)
			{
				// Quad k uses vertices 4k..4k+3 as two triangles, (4k, 4k+1, 4k+3) and (4k, 4k+3,
				// 4k+2).
				triangles[k * 6] = k * 4;
				triangles[(k * 6) + 1] = (k * 4) + 1;
				triangles[(k * 6) + 2] = (k * 4) + 3;
				triangles[(k * 6) + 3] = k * 4;
				triangles[(k * 6) + 4] = (k * 4) + 3;
				triangles[(k * 6) + 5] = (k * 4) + 2;
			}
			var mesh = new Mesh
			{
				vertices = vertices,
				triangles = triangles,
				uv = uv
			};
			mark.GetComponent<MeshFilter>().mesh = mesh;
			// The mesh is centred on the mark's pivot, so the shadow letters are shifted by the
			// offset between that pivot and their bounds centre so that they sit over it.
			foreach (Transform tr in mark.transform)
				tr.position += Vector3.right * (mark.transform.position.x - boundMark.center.x);
		}

		/// <summary>
		/// Creates one letter and its shadow silhouette in a box slot. The names
		/// Letter_&lt;name&gt; and Shadow_&lt;name&gt; pair up for BOX_AddShadowBlink, and
		/// LETTER_&lt;name&gt; on the first child is what the shadow is placed against. The shadow
		/// sits 0.05 units behind that child, and both objects are shifted together so the shadow's
		/// rendered centre lands on its pivot x. Each letter is appended to _letters for the timing
		/// pass in OnEnter.
		/// </summary>
		private void AddLetter(string name, Transform parent)
		{
			var letter = Object.Instantiate(Resources.Load<GameObject>("PREFABS/LettersCharacters/" + name)).transform;
			letter.name = "Letter_" + name;
			letter.parent = parent;
			letter.localScale = _oneCharMode ? new Vector3(0.198f, 0.198f, 1f) : new Vector3(0.18f, 0.18f, 1f);
			letter.localPosition = Vector3.back * 22f;
			letter.GetChild(0).name = "LETTER_" + name;
			_letters.Add(letter.gameObject);

			var shadow = Object.Instantiate(Resources.Load<GameObject>(ShadowPath + name)).transform;
			shadow.name = "Shadow_" + name;
			shadow.parent = parent;
			shadow.localScale = !_oneCharMode ? new Vector3(0.18f, 0.18f, 1f) : new Vector3(0.198f, 0.198f, 1f);
			shadow.position = letter.gameObject.FindChild("LETTER_" + name).transform.position + (Vector3.forward / 20);
			var mat = shadow.GetComponent<MeshRenderer>().material;
			mat.shader = Shader.Find("Custom/SiluetteShader");
			// When the material has no _AlphaMap, its main texture fills that slot.
			if (mat.GetTexture("_AlphaMap") == null) mat.SetTexture("_AlphaMap", mat.mainTexture);
			var shift = Vector3.left * (shadow.GetComponent<Renderer>().bounds.center.x - shadow.transform.position.x);
			shadow.position += shift;
			letter.position += shift;
			var loader = Object.Instantiate(loaderTexScenar);
			loader.transform.parent = letter.transform.GetChild(0);
			loader.SetActive(true);
			letter.gameObject.AddComponent<IsLetterDrawed>();
		}
	}
}

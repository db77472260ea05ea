using UnityEngine;



namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// This class set type of sprite letter in the van
	/// </summary>
	[ActionCategory("Bubbles")]
	[Tooltip("Verification is anim plaing")]
	public class Bubbles_SetScenarTypeOfPers: FsmStateAction
	{
		/// <summary>
		/// Num indexes typeOfPers, whose slot 0 is empty. Letters count from 1, and the valid range
		/// is 1 to 33.
		/// </summary>
		public FsmInt Num;

		//These are the strings that store the types of images for letters
		//"U" is up, "V" is down, "N" is normal, "S" - small
		string[] typeOfPers = {string.Empty,
			"U","N","V","U","N","S","V","S",
			"N","U","V","S","N",
			"V","U","S",
			"N","V","U","N",
			"S","U","V","N","U",
			"N","V","U","V",
			"S",
			"V",
			"S","N"};

		//При заходе устанавливает тип картинки
		public override void OnEnter()
		{
			//Если ключа нету в словаре, то он добавляется
			if(!ScenarioPlayer.global_vars.ContainsKey("{type}")) {
				// {type} becomes a folder prefix such as "anim/U/" for scenario paths.
				ScenarioPlayer.global_vars.Add("{type}", "anim/" + typeOfPers[Num.Value] + "/");			
			}
			//Если же есть, то его значение обновляется
			else{
				ScenarioPlayer.global_vars.SafeSet("{type}", "anim/" + typeOfPers[Num.Value] + "/");
			}
			//Set letters
			if(!ScenarioPlayer.global_vars.ContainsKey("{Lett}")) {
				ScenarioPlayer.global_vars.Add("{Lett}", Alphabets.instance.getLetter(Num.Value));
			}
			else
			{
				ScenarioPlayer.global_vars.SafeSet("{Lett}", Alphabets.instance.getLetter(Num.Value));
			}
			Finish ();
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's scenario component, which the scene scripts find, pause (disable) and resume.
/// </summary>
public class ScenarioPlayer : MonoBehaviour
{
	/// <summary>
	/// Scenario variables shared by every scenario, by name ("{Lett}", "[choose]", ...), as text.
	/// </summary>
	public static readonly Dictionary<string, string> global_vars = new Dictionary<string, string>();
}

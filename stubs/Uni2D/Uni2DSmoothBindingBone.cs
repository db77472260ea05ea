// Stand-in for Uni2D's skinning bone component (Uni2DSmoothBindingBone): a marker the game looks for.
using UnityEngine;

/// <summary>A bone of a Uni2D smooth-bound sprite.</summary>
public class Uni2DSmoothBindingBone : MonoBehaviour { }

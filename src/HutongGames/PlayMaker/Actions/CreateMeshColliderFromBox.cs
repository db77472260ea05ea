using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// The class which is creating mesh from BoxCollider
    /// </summary>
    [ActionCategory("Caltavel_UniAction")]
    public class CreateMeshColliderFromBox : FsmStateAction
    {
        // Input GameObject for getting BoxCollider from it
        public FsmOwnerDefault own;

		//Box colider component
		private BoxCollider box;

		//Size and center of the box
		private Vector3 size;
		private Vector3 center;

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(own);

			//Getting box colider and set box as content of the component
			box = go.GetComponent<BoxCollider>();

			//Get size and center	
			size = box.size * 0.5f;
			// These are half extents: a box of size 2x4 centred at (1,0) gives corners from (0,-2)
			// to (2,2). Box depth is dropped and the quad sits at z=0.01.
			center = box.center;

			//Creating new mesh
			Mesh mesh = new Mesh
			{
				//Set name 
				name = "Scripted_New_Mesh",
				//Create vertecies by the size and center
                vertices = new Vector3[] {
                    new Vector3(-size.x + center.x, -size.y + center.y, 0.01f),
                    new Vector3( size.x + center.x, -size.y + center.y, 0.01f),
                    new Vector3( size.x + center.x, size.y + center.y, 0.01f),
                    new Vector3(-size.x + center.x, size.y + center.y, 0.01f)
                },
				//Create uv by the size and center
                uv = new Vector2[] {
                    new Vector2 (0, 0),
                    new Vector2 (0, 1),
                    new Vector2(1, 1),
                    new Vector2 (1, 0)
                },
				//Create triangles according to our variables
                triangles = new int[] {0, 2, 1, 0, 3, 2}
			};
			// Normals follow the winding 0-2-1, 0-3-2, which decides which side the quad faces.
			mesh.RecalculateNormals();

            //Creating MeshColider
            MeshCollider meshCollider = go.AddComponent<MeshCollider>();
            //Set mesh as our mesh
            meshCollider.sharedMesh = mesh;
			//Deactivate Box Collider
			box.enabled = false;
			// The box is only disabled, not removed. Each run adds another MeshCollider.
			Finish();
		}
    }
}

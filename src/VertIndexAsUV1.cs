/*
 * Stores each vertex's index in uv1: x is index / 2, and y for vertices 0 to 3 runs 0, 1, 1, 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class VertIndexAsUV1 : BaseMeshEffect
{
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive()) { return; }

		UIVertex vert = new UIVertex();
		for (int i = 0; i < vh.currentVertCount; i++)
		{
			vh.PopulateUIVertex(ref vert, i);
			vert.uv1.x = i >> 1;
			vert.uv1.y = ((i >> 1) ^ (i & 1));
			vh.SetUIVertex(vert, i);
		}
	}
}

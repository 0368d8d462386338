/*
 * Colours each UI vertex by blending fromColor into toColor. All vertices are read first to find
 * the mesh's bounding box. Each vertex is then rewritten with a weight that mixes its height and
 * its horizontal position inside that box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gradient : BaseMeshEffect
{
	/// <summary>
	/// 1 gives a pure top-to-bottom gradient and 0 a pure left-to-right one; values in between mix
	/// the two.
	/// </summary>
	[SerializeField, Range(0, 1)]
	private float 横竖比;
	[SerializeField]
	protected Color32 fromColor = Color.white;
	[SerializeField]
	protected Color32 toColor = Color.black;

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive()) { return; }

		int count = vh.currentVertCount;
		if (count < 1) { return; }

		List<UIVertex> vertexList = new List<UIVertex>();
		for (int i = 0; i < count; i++)
		{
			UIVertex uiVertex = new UIVertex();
			vh.PopulateUIVertex(ref uiVertex, i);
			vertexList.Add(uiVertex);
		}

		float 上方 = vertexList[0].position.y;
		float 下方 = vertexList[0].position.y;
		float 右方 = vertexList[0].position.x;
		float 左方 = vertexList[0].position.x;
		for (int i = 1; i < count; i++)
		{
			UpdateBound(ref 下方, ref 上方, vertexList[i].position.y);
			UpdateBound(ref 左方, ref 右方, vertexList[i].position.x);
		}

		float 纵 = 上方 - 下方;
		float 横 = 右方 - 左方;
		for (int i = 0; i < count; i++)
		{
			UIVertex vertex = vertexList[i];
			// The top edge and the left edge give weight 0 (fromColor). With 横竖比 0.5, a top-right
			// vertex gets 0 * 0.5 + 1 * 0.5 = 0.5, the midpoint colour.
			Color32 newColor = Color32.Lerp(fromColor, toColor, (1-(vertex.position.y - 下方) / 纵)* 横竖比 + (vertex.position.x - 左方) / 横 * (1 - 横竖比));
			vertex.color = newColor;
			vh.SetUIVertex(vertex, i);
		}
	}

	/// <summary>
	/// Widens the min/max pair. Both start at the first vertex's value, so a value can only move
	/// one of them.
	/// </summary>
	private void UpdateBound(ref float min, ref float max, float now)
	{
		if (now > max)
		{
			max = now;
		}
		else if (now < min)
		{
			min = now;
		}
	}
}

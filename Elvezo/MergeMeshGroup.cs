/*
 * Collects submeshes with their transforms and materials, then builds combined meshes split into
 * opaque and transparent groups. Add records one entry per submesh in combineData and keeps a list
 * of distinct mesh/transform pairs in meshData, which canAddMesh uses for running vertex and
 * triangle totals. Merge splits entries by render queue and sorts each group so equal materials
 * sit together. It folds neighbouring same-material entries into single meshes through
 * MergeCombineData, then packs the results into meshes that stay below 65534 vertices and
 * triangles. Each packed mesh has one submesh and one material per entry, and Merge clears the
 * four public arrays before filling them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo {
//---------------------------------------------------------------------------------------------------
/** メッシュのマージクラス
 */
public class MergeMeshGroup {
	public struct CombineData {
		public Mesh					mesh;
		public int					subMeshIndex;
		public Matrix4x4			transform;
		public Material				material;
	};
	public struct MeshData {
		public Mesh					mesh;
		public Matrix4x4			transform;
	};
	/// <summary>
	/// One entry per added submesh; the same submesh may appear more than once.
	/// </summary>
	private List<CombineData>		combineData = new List<CombineData>();
	/// <summary>
	/// One entry per distinct mesh and transform pair, used only by canAddMesh for totals.
	/// </summary>
	private List<MeshData>			meshData = new List<MeshData>();
	public Mesh[]					mergeOpaqueMesh;
	public Material[][]				mergeOpaqueMaterial;
	public Mesh[]					mergeTransparentMesh;
	public Material[][]				mergeTransparentMaterial;

	/** CombineDataをマージ
	 */
	private bool MergeCombineData(ref CombineData a, ref CombineData b)
	{
		// Only same-material pairs merge; a refused pair stays as two entries.
		if (!RenderUtil.IsSameMaterial(a.material, b.material)) {
			return false;
		}
		// Counts whole meshes rather than only the named submeshes, so the check is on the high
		// side.
		if (a.mesh.vertexCount + b.mesh.vertexCount >= 65535-1) {
			return false;
		}
		if (a.mesh.triangles.Length/3 + b.mesh.triangles.Length/3 >= 65535-1) {
			return false;
		}

		Mesh mesh = new Mesh();
		CombineInstance[] combine_instance = new CombineInstance[2];
		combine_instance[0] = new CombineInstance();
		combine_instance[0].mesh = a.mesh;
		combine_instance[0].subMeshIndex = a.subMeshIndex;
		combine_instance[0].transform = a.transform;
		combine_instance[1] = new CombineInstance();
		combine_instance[1].mesh = b.mesh;
		combine_instance[1].subMeshIndex = b.subMeshIndex;
		combine_instance[1].transform = b.transform;
		
		// Merging submeshes folds both into one submesh, and applying matrices bakes the
		// transforms into the vertices, which is why a ends with submesh 0 and an identity
		// transform.
		mesh.CombineMeshes(combine_instance, true, true);
		mesh.Optimize();

		a.mesh = mesh;
		a.subMeshIndex = 0;
		a.transform = Matrix4x4.identity;

		// b is emptied, and Merge then removes it from its list.
		b.mesh = null;
		b.subMeshIndex = 0;
		b.transform = Matrix4x4.identity;
		b.material = null;
		
		return true;
	}

	/** メッシュの追加が可能かどうか
	 */
	public bool canAddMesh(Mesh mesh, Matrix4x4 transform)
	{
		// 同じメッシュと変換が既に登録されているなら追加可能
		for (int i = 0; i < meshData.Count; i++) {
			if (meshData[i].mesh != mesh) {
				continue;
			}
			if (meshData[i].transform != transform) {
				continue;
			}
			return true;
		}

		// 頂点数が超えるようならダメ
		int a = 0;
		// Totals every registered pair: 40000 vertices registered plus a new mesh of 30000 gives
		// 70000, so the answer is false.
		for (int i = 0; i < meshData.Count; i++) {
			a += meshData[i].mesh.vertexCount;
		}
		if (a + mesh.vertexCount >= 65535-1) {
			return false;
		}

		// 三角形数が超えるようならダメ
		int b = 0;
		for (int i = 0; i < meshData.Count; i++) {
			b += meshData[i].mesh.triangles.Length/3;
		}
		if (b + mesh.triangles.Length/3 >= 65535-1) {
			return false;
		}

		return true;
	}

	/** メッシュの追加
	 */
	public bool Add(Mesh mesh, int subMeshIndex, Matrix4x4 transform, Material material)
	{
		CombineData d = new CombineData();
		d.mesh = mesh;
		d.subMeshIndex = subMeshIndex;
		d.transform = transform;
		d.material = material;
		// Appended every time; no limit is checked here, and canAddMesh does that separately.
		combineData.Add(d);

		bool flag = false;
		for (int i = 0; i < meshData.Count; i++) {
			if (meshData[i].mesh != mesh) {
				continue;
			}
			if (meshData[i].transform != transform) {
				continue;
			}
			// Marks the pair as already known, so meshData gets no duplicate.
			flag = true;
		}
		if (!flag) {
			MeshData data = new MeshData();
			data.mesh = mesh;
			data.transform = transform;
			meshData.Add(data);
		}

		return true;
	}

	/** メッシュのを追加
	 */
	public bool Add(Mesh mesh, Matrix4x4 transform, Material[] materials)
	{
		if (mesh == null) {
			return false;
		}
		bool is_success = false;
		for (int i = 0; i < mesh.subMeshCount; i++) {
			// materials needs an entry for each submesh index of the mesh.
			if (Add(mesh, i, transform, materials[i])) {
				is_success = true;
			}
		}
		return is_success;
	}
	public bool Add(MeshFilter mesh_filter, Matrix4x4 transform, Material[] materials)
	{
		if (mesh_filter == null) {
			return false;
		}
		return Add(mesh_filter.mesh, transform, materials);
	}

	/** 結合
	 */
	public void Merge()
	{
		mergeOpaqueMesh = null;
		mergeOpaqueMaterial = null;
		mergeTransparentMesh = null;
		mergeTransparentMaterial = null;

		if (combineData.Count <= 0) {
			return;
		}

		//---------------------------------------------------------------------------------------------
		// 不透明と半透明を分ける

		List<CombineData>[] source_opaque_list = new List<CombineData>[2]{ new List<CombineData>(), new List<CombineData>() };
		for (int i = 0; i < combineData.Count; i++) {
			// Entries without a material are left out of both groups.
			if (combineData[i].material == null) {
				continue;
			}
			// Render queue 2500 or lower counts as opaque (index 0); a higher queue, such as 3000,
			// goes to transparent (index 1).
			if (combineData[i].material.renderQueue <= 2500) {
				source_opaque_list[0].Add(combineData[i]);
			} else {
				source_opaque_list[1].Add(combineData[i]);
			}
		}

		//---------------------------------------------------------------------------------------------
		// マテリアルでソート

		source_opaque_list[0].Sort(delegate(CombineData x, CombineData y)
		{
			// Same-material entries compare equal, and others are ordered by instance ID, so equal
			// materials end up next to each other for the merge pass.
			if (RenderUtil.IsSameMaterial(x.material, y.material)) {
				return 0;
			}
			if (x.material.GetInstanceID() < y.material.GetInstanceID()) {
				return -1;
			} else {
				return 1;
			}
		});
		source_opaque_list[1].Sort(delegate(CombineData x, CombineData y)
		{
			if (RenderUtil.IsSameMaterial(x.material, y.material)) {
				return 0;
			}
			if (x.material.GetInstanceID() < y.material.GetInstanceID()) {
				return -1;
			} else {
				return 1;
			}
		});

		//---------------------------------------------------------------------------------------------
		// 可能ならくっつけ合わせる

		for (int i = 0; i < 2; i++) {
			bool find_flag = false;
			do {
				find_flag = false;
				for (int j = 0; j < source_opaque_list[i].Count-1; j++) {
					CombineData a = source_opaque_list[i][j];
					CombineData b = source_opaque_list[i][j+1];
					if (MergeCombineData(ref a, ref b)) {
						source_opaque_list[i][j] = a;
						source_opaque_list[i][j+1] = b;
						// Drops the emptied entry so the merged one meets its next neighbour.
						source_opaque_list[i].RemoveAt(j+1);
						find_flag = true;
						break;
					}
				}
			} while (find_flag);
		}

		//---------------------------------------------------------------------------------------------
		// メッシュ作成

		for (int i = 0; i < 2; i++) {
			// Each inner list is one batch, and each batch becomes one mesh and one material
			// array.
			List<List<CombineInstance>> combineInstanceList = new List<List<CombineInstance>>();
			List<List<Material>> materialList = new List<List< Material>>();
			List<CombineInstance> combineInstance = null;
			List<Material> material = null;

			int vertexCount = 0;
			int polyonCount = 0;

			for (int j = 0; j < source_opaque_list[i].Count; j++) {
				CombineInstance d = new CombineInstance();
				d.mesh = source_opaque_list[i][j].mesh;
				d.subMeshIndex = source_opaque_list[i][j].subMeshIndex;
				d.transform = source_opaque_list[i][j].transform;

				// 頂点数をオーバーしたら次
				if (vertexCount + source_opaque_list[i][j].mesh.vertexCount >= 65535-1 ||
					polyonCount + source_opaque_list[i][j].mesh.triangles.Length/3 >= 65535-1)
				{
					// Closes the current batch so this entry starts a new one: a batch of 60000
					// vertices plus an entry of 6000 would reach 66000.
					vertexCount = 0;
					polyonCount = 0;
					combineInstanceList.Add(combineInstance);
					materialList.Add(material);

					combineInstance = null;
					material = null;
				}

				// 新規作成
				if (combineInstance == null) {
					material = new List<Material>();
					combineInstance = new List<CombineInstance>();
				}

				// 登録
				material.Add(source_opaque_list[i][j].material);
				combineInstance.Add(d);
				vertexCount += source_opaque_list[i][j].mesh.vertexCount;
				polyonCount += source_opaque_list[i][j].mesh.triangles.Length/3;

				// The last entry closes the open batch.
				if (j == source_opaque_list[i].Count-1) {
					combineInstanceList.Add(combineInstance);
					materialList.Add(material);

					combineInstance = null;
					material = null;
				}
			}

			if (i == 0) {
				mergeOpaqueMesh = new Mesh[combineInstanceList.Count];
				for (int j = 0; j < combineInstanceList.Count; j++) {
					mergeOpaqueMesh[j] = new Mesh();
					// Submeshes are kept separate, so submesh k of this mesh uses material k of
					// the array at the same index.
					mergeOpaqueMesh[j].CombineMeshes(combineInstanceList[j].ToArray(), false, true);
					mergeOpaqueMesh[j].Optimize();
				}
				mergeOpaqueMaterial = new Material[materialList.Count][];
				for (int j = 0; j < materialList.Count; j++) {
					mergeOpaqueMaterial[j] = materialList[j].ToArray();
				}
			} else {
				mergeTransparentMesh = new Mesh[combineInstanceList.Count];
				for (int j = 0; j < combineInstanceList.Count; j++) {
					mergeTransparentMesh[j] = new Mesh();
					mergeTransparentMesh[j].CombineMeshes(combineInstanceList[j].ToArray(), false, true);
					mergeTransparentMesh[j].Optimize();
				}
				mergeTransparentMaterial = new Material[materialList.Count][];
				for (int j = 0; j < materialList.Count; j++) {
					mergeTransparentMaterial[j] = materialList[j].ToArray();
				}
			}
		}
	}
};

};	// namespace Elvezo

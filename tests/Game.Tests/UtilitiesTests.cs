/*
 * Tests game utility components in-process. Each test resets EngineHost, builds a scene from JSON
 * with ObjectBuilder.BuildScene, advances frames with EngineHost.Step or Run, then checks object
 * state and that EngineHost.Exceptions stayed empty. The mesh-combining tests build one-triangle
 * parts with Part and compare combined vertices to each source's WorldTriangle through AssertNear,
 * so a merged mesh must keep every source triangle where it was drawn in world space. The
 * remaining tests cover a key-value store that writes a file under the persistent data path,
 * render settings and queues, camera shake and camera mode, a UI follower, a value tween and
 * particle helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class UtilitiesTests
{
	// A one-triangle mesh drawn with a material given as an inline asset or a "#name" reference.
	static JObject Part(string name, float x, float y, float z, JToken material)
	{
		// The local vertices (0,0,0), (1,0,0) and (0,1,0) are the exact points WorldTriangle maps,
		// in the same order. Component 1 is the MeshRenderer that receives the material below.
		JObject part = JObject.Parse("{'components':[{'type':'MeshFilter','sharedMesh':{'type':'Mesh',"
			+ "'vertices':[[0,0,0],[1,0,0],[0,1,0]],'triangles':[0,1,2]}},{'type':'MeshRenderer'}]}");
		part["name"] = name;
		part["position"] = new JArray(x, y, z);
		part["components"][1]["sharedMaterials"] = new JArray(material);
		return part;
	}

	/// <summary>
	/// Passing this object to Part defines the material inline. Later parts use "#" plus the same
	/// name to share that one asset.
	/// </summary>
	static JObject Mat(string name)
	{
		return new JObject { ["type"] = "Material", ["name"] = name };
	}

	/// <summary>
	/// Builds a scene with a single root and returns that root.
	/// </summary>
	static GameObject Root(JObject root)
	{
		return ObjectBuilder.BuildScene(new JArray(root))[0];
	}

	/// <summary>
	/// Maps the triangle's three local corners through the part's transform, giving world positions
	/// in the order a combined mesh stores them.
	/// </summary>
	static Vector3[] WorldTriangle(GameObject part)
	{
		Transform t = part.transform;
		return new[] { t.TransformPoint(Vector3.zero), t.TransformPoint(new Vector3(1, 0, 0)), t.TransformPoint(new Vector3(0, 1, 0)) };
	}

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		// Passes when the two points are less than 1e-4 apart, which allows float error from the
		// transform math.
		Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void KeyValueStoreSavesLoadsRemovesClearsAndDeletes()
	{
		EngineHost.Reset();
		// A fresh GUID keeps the name unique, so no file from an earlier run can already sit at
		// the path Save is expected to write.
		string name = "kv_" + Guid.NewGuid().ToString("N");
		string path = Application.persistentDataPath + "/" + name + ".dat";
		DateTime when = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);

		SGKeyValueStore store = new SGKeyValueStore(name);
		store.SetInt("coins", 12);
		// Setting a key again overwrites it. Count on the reloaded store is therefore 5, not 6.
		store.SetInt("coins", 40);
		store.SetFloat("volume", 0.25f);
		store.SetString("hero", "Ada");
		store.SetBool("muted", true);
		store.SetDateTime("last", when);
		Assert.Equal(40, store.GetInt("coins", 0));
		Assert.Equal(7, store.GetInt("missing", 7));
		// Setters change only memory: the file appears only after Save.
		Assert.False(File.Exists(path));
		store.Save();
		Assert.True(File.Exists(path));

		// A new store with the same name holds nothing until Load reads the saved file.
		SGKeyValueStore loaded = new SGKeyValueStore(name);
		loaded.Load();
		Assert.Equal(5, loaded.Count);
		Assert.Equal(40, loaded.GetInt("coins", 0));
		Assert.Equal(0.25f, loaded.GetFloat("volume", 1f));
		Assert.Equal("Ada", loaded.GetString("hero", ""));
		Assert.True(loaded.GetBool("muted", false));
		Assert.Equal(when, loaded.GetDateTime("last", DateTime.MinValue));

		// After RemoveKey, reads of that key fall back to the caller's default, as the next two
		// asserts show.
		loaded.RemoveKey("hero");
		Assert.False(loaded.Contains("hero"));
		Assert.Equal("none", loaded.GetString("hero", "none"));
		loaded.Clear();
		Assert.Equal(0, loaded.Count);
		// Clear only empties memory. The file stays until Delete removes it.
		loaded.Delete();
		Assert.False(File.Exists(path));
	}

	/// <summary>
	/// Both the short and the namespaced type name must resolve to a combiner that behaves the same
	/// way.
	/// </summary>
	[Theory]
	[InlineData("CombineChildren")]
	[InlineData("RENNOTIA.CombineMeshes.CombineChildren")]
	public void CombineChildrenMergesOneMeshPerMaterialAndHidesTheSources(string combiner)
	{
		EngineHost.Reset();
		JObject root = JObject.Parse("{'name':'Walls','position':[2,0,0],'components':[{'type':'" + combiner + "'}]}");
		// A and C define Stone and Wood inline, while B refers to Stone by name. A and B therefore
		// share a material and merge, and C is combined on its own.
		root["children"] = new JArray(Part("A", 3, 0, 0, Mat("Stone")), Part("B", 0, 0, 4, "#Stone"), Part("C", 1, 1, 1, Mat("Wood")));
		GameObject walls = Root(root);
		GameObject[] parts = { walls.transform.Find("A").gameObject, walls.transform.Find("B").gameObject, walls.transform.Find("C").gameObject };

		// One frame is enough for the combiner to run.
		EngineHost.Step();

		Assert.Empty(EngineHost.Exceptions);
		// The sources are kept but their renderers are turned off, so nothing is drawn twice.
		Assert.All(parts, p => Assert.False(p.GetComponent<Renderer>().enabled));
		MeshFilter[] combined = walls.GetComponentsInChildren<MeshFilter>().Where(f => f.gameObject.name == "Combined mesh").ToArray();
		// Each distinct material gets one child named "Combined mesh", which gives two here.
		Assert.Equal(2, combined.Length);
		MeshFilter stone = combined.Single(f => f.GetComponent<Renderer>().sharedMaterial.name == "Stone");
		MeshFilter wood = combined.Single(f => f.GetComponent<Renderer>().sharedMaterial.name == "Wood");
		Assert.Equal(6, stone.sharedMesh.vertexCount);
		// B's indices are shifted past A's three vertices: A contributes 0,1,2 and B's own 0,1,2
		// become 3,4,5.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, stone.sharedMesh.triangles);
		Assert.Equal(3, wood.sharedMesh.vertexCount);
		Assert.Equal(3, wood.sharedMesh.triangles.Length);

		// The combined child sits at the root with an identity transform, so its vertices drawn in world space match the sources.
		Vector3[] expected = WorldTriangle(parts[0]).Concat(WorldTriangle(parts[1])).ToArray();
		Vector3[] verts = stone.sharedMesh.vertices;
		for (int i = 0; i < 6; i++)
			AssertNear(expected[i], stone.transform.TransformPoint(verts[i]));
		// Wood has a single source, so its mesh is C's triangle alone.
		Vector3[] woodVerts = wood.sharedMesh.vertices;
		for (int i = 0; i < 3; i++)
			AssertNear(WorldTriangle(parts[2])[i], wood.transform.TransformPoint(woodVerts[i]));
	}

	[Fact]
	public void CombineMeshesAndCombineObjectsPutOneMaterialOntoTheirOwnObject()
	{
		EngineHost.Reset();
		// Only M1 and M2 are listed. Other shares the Roof material but must stay untouched, as
		// checked further down.
		JObject meshes = JObject.Parse("{'name':'ByMesh','position':[0,5,0],'components':[{'type':'CombineMeshes','m_meshesToCombine':['#M1','#M2']}]}");
		meshes["children"] = new JArray(Part("M1", 1, 0, 0, Mat("Roof")), Part("M2", 0, 0, 2, "#Roof"), Part("Other", 9, 9, 9, "#Roof"));
		// The list names the parent Group and also O2, which already sits under Group. This checks
		// that a listed object's children are included and duplicates are dropped.
		JObject objects = JObject.Parse("{'name':'ByObject','components':[{'type':'CombineObjects','m_objectsToCombine':['#Group','#O2']}],"
			+ "'children':[{'name':'Group','position':[3,0,0]}]}");
		objects["children"][0]["children"] = new JArray(Part("O1", 0, 1, 0, Mat("Tile")), Part("O2", 1, 0, 0, "#Tile"));
		// Roots come back in array order: index 0 is ByMesh and index 1 is ByObject.
		List<GameObject> roots = ObjectBuilder.BuildScene(new JArray(meshes, objects));

		EngineHost.Step();

		Assert.Empty(EngineHost.Exceptions);
		GameObject byMesh = roots[0];
		// These combiners put the mesh on their own object rather than on a new child.
		Mesh m = byMesh.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(6, m.vertexCount);
		Assert.Equal(6, m.triangles.Length);
		Assert.Equal("Roof", byMesh.GetComponent<Renderer>().sharedMaterial.name);
		Assert.True(byMesh.GetComponent<Renderer>().enabled);
		Vector3[] expected = WorldTriangle(GameObject.Find("M1")).Concat(WorldTriangle(GameObject.Find("M2"))).ToArray();
		for (int i = 0; i < 6; i++)
			AssertNear(expected[i], byMesh.transform.TransformPoint(m.vertices[i]));
		Assert.False(GameObject.Find("M1").GetComponent<Renderer>().enabled);
		// An unlisted object keeps rendering even though it shares the combined material.
		Assert.True(GameObject.Find("Other").GetComponent<Renderer>().enabled);

		// O2 is listed and also under Group: its triangle is taken once.
		GameObject byObject = roots[1];
		Mesh o = byObject.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(6, o.vertexCount);
		Assert.Equal("Tile", byObject.GetComponent<Renderer>().sharedMaterial.name);
		Vector3[] expectedO = WorldTriangle(GameObject.Find("O1")).Concat(WorldTriangle(GameObject.Find("O2"))).ToArray();
		for (int i = 0; i < 6; i++)
			AssertNear(expectedO[i], byObject.transform.TransformPoint(o.vertices[i]));
		Assert.False(GameObject.Find("O2").GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void MeshCombineMergesItsChildrenInPlaceAtTheOrigin()
	{
		EngineHost.Reset();
		// R1 and R2 use different materials but still merge into one mesh, which takes the first
		// material, Rock.
		JObject root = JObject.Parse("{'name':'Rocks','position':[1,0,0],'components':[{'type':'MeshCombine'}]}");
		root["children"] = new JArray(Part("R1", 3, 0, 0, Mat("Rock")), Part("R2", 0, 2, 0, Mat("Moss")));
		GameObject rocks = Root(root);
		GameObject r1 = rocks.transform.Find("R1").gameObject, r2 = rocks.transform.Find("R2").gameObject;
		// The expected points are captured before the step because the component moves the root to
		// the origin.
		Vector3[] expected = WorldTriangle(r1).Concat(WorldTriangle(r2)).ToArray();

		EngineHost.Step();

		Assert.Empty(EngineHost.Exceptions);
		// The root at x=1 is moved to the origin. The checks below show the sources' world
		// triangles stayed where they were.
		AssertNear(Vector3.zero, rocks.transform.position);
		Vector3[] after = WorldTriangle(r1).Concat(WorldTriangle(r2)).ToArray();
		Mesh m = rocks.GetComponent<MeshFilter>().sharedMesh;
		// Two triangles give 6 vertices and 6 indices, whatever their materials.
		Assert.Equal(6, m.vertexCount);
		Assert.Equal(6, m.triangles.Length);
		for (int i = 0; i < 6; i++)
		{
			AssertNear(expected[i], after[i]);
			AssertNear(expected[i], rocks.transform.TransformPoint(m.vertices[i]));
		}
		Assert.False(r1.GetComponent<Renderer>().enabled);
		Assert.False(r2.GetComponent<Renderer>().enabled);
		Assert.Equal("Rock", rocks.GetComponent<Renderer>().sharedMaterial.name);
	}

	[Fact]
	public void CastleCombinesTheWallItKeepsAfterSetUp()
	{
		EngineHost.Reset();
		// Wall2's CastleLevel names two versions of the wall: Solid2 with one part, and
		// Destructable2 with the two parts Left and Right.
		JObject destructable = JObject.Parse("{'name':'Destructable2'}");
		destructable["children"] = new JArray(Part("Left", -2, 0, 5, Mat("WallStone")), Part("Right", 2, 0, 5, "#WallStone"));
		JObject solid = JObject.Parse("{'name':'Solid2'}");
		solid["children"] = new JArray(Part("Whole", 0, 0, 5, "#WallStone"));
		JObject wall2 = JObject.Parse("{'name':'Wall2','components':[{'type':'CastleLevel','m_solid':'#Solid2','m_destructable':'#Destructable2'}]}");
		wall2["children"] = new JArray(solid, destructable);
		// The combiner has m_executeOnStart false, and the merge is only checked after Initialise
		// has set the walls up.
		JObject castle = JObject.Parse(@"{'name':'Castle','position':[0,0,1],'components':[{'type':'Castle','m_player':'#Player',
			'm_castleLevels':['#Wall1','#Wall2','#Wall3','#Wall4','#Wall5']},
			{'type':'RENNOTIA.CombineMeshes.CombineChildren','m_executeOnStart':false}]}");
		// Wall1 is itself a part and also a CastleLevel. It is expected to be removed, so it must
		// not appear in the mesh.
		JObject wall1Json = Part("Wall1", 0, 0, 3, "#WallStone");
		((JArray)wall1Json["components"]).Add(new JObject { ["type"] = "CastleLevel" });
		castle["children"] = new JArray(wall1Json,
			wall2,
			JObject.Parse("{'name':'Wall3','components':[{'type':'CastleLevel'}]}"),
			JObject.Parse("{'name':'Wall4','components':[{'type':'CastleLevel'}]}"),
			JObject.Parse("{'name':'Wall5','components':[{'type':'CastleLevel'}]}"));
		// With skill_wall2 at level 1, the asserts expect Wall2's destructable version kept, and
		// Wall1 and Solid2 destroyed. Player starts inactive.
		List<GameObject> roots = ObjectBuilder.BuildScene(new JArray(
			JObject.Parse("{'name':'GameData','components':[{'type':'GameData','m_playerData':{'m_skillLevels':{'skill_wall2':1}},'m_inventory':{'m_equippedWeapon':{'type':'WeaponDef'}}}]}"),
			JObject.Parse("{'name':'Player','active':false,'components':[{'type':'Player'}]}"),
			castle));
		GameObject castleGo = roots[2];
		GameObject left = GameObject.Find("Left"), right = GameObject.Find("Right"), wall1 = GameObject.Find("Wall1");
		// Only Left and Right should end up in the castle mesh: 2 triangles, 6 vertices.
		Vector3[] expected = WorldTriangle(left).Concat(WorldTriangle(right)).ToArray();

		castleGo.GetComponent<Castle>().Initialise();
		EngineHost.Step();

		Assert.Empty(EngineHost.Exceptions);
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(wall1 == null);
		Assert.True(GameObject.Find("Solid2") == null);
		// The merged mesh lands on the Castle object itself, and that object's renderer is the one
		// enabled.
		Mesh m = castleGo.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(6, m.vertexCount);
		Assert.Equal(6, m.triangles.Length);
		for (int i = 0; i < 6; i++)
			AssertNear(expected[i], castleGo.transform.TransformPoint(m.vertices[i]));
		Assert.False(left.GetComponent<Renderer>().enabled);
		Assert.False(right.GetComponent<Renderer>().enabled);
		Assert.True(castleGo.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void RenderSettingsRenderQueueAndFeaturedMaterialAreApplied()
	{
		EngineHost.Reset();
		// Sparks refers to GlowMat, so Glow and Sparks start out sharing one material asset.
		ObjectBuilder.BuildScene(JArray.Parse(@"[
			{'name':'Settings','components':[{'type':'SceneRenderSettings','m_fog':true,'m_fogColor':[1,0,0,1],'m_fogMode':'Linear',
				'm_fogDensity':0.05,'m_linearFogStart':10,'m_linearFogEnd':80,'m_ambientLight':[0.3,0.4,0.5,1],
				'm_skyboxMaterial':{'type':'Material','name':'Sky'},'m_haloStrength':0.2,'m_flareStrength':0.7}]},
			{'name':'Effects','components':[{'type':'SGRenderQueue','m_layer':2,'m_renderQueue':'Transparent'}],'children':[
				{'name':'Glow','components':[{'type':'MeshRenderer','m_materials':[{'type':'Material','name':'GlowMat'}]}]},
				{'name':'Sparks','components':[{'type':'ParticleSystem'},{'type':'ParticleRenderer','m_materials':['#GlowMat']}]},
				{'name':'Trail','components':[{'type':'TrailRenderer','m_materials':[{'type':'Material','name':'TrailMat'}]}]}]},
			{'name':'Banner','components':[{'type':'MeshRenderer','m_materials':[{'type':'Material','name':'Plain'}]},
				{'type':'RENNOTIA.FeatureSupport.ChangeMaterial','m_mesh':'#Banner','m_featuredMaterial':{'type':'Material','name':'Fancy'},'m_feature':'FeaturedMaterial'}]}
		]"));
		// Captured before the step so the original asset can be compared with what the renderers
		// hold afterwards.
		Material glowShared = GameObject.Find("Glow").GetComponent<Renderer>().sharedMaterial;

		EngineHost.Step();

		Assert.Empty(EngineHost.Exceptions);
		Assert.True(RenderSettings.fog);
		Assert.Equal(new Color(1, 0, 0, 1), RenderSettings.fogColor);
		Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
		Assert.Equal(0.05f, RenderSettings.fogDensity);
		Assert.Equal(10f, RenderSettings.fogStartDistance);
		Assert.Equal(80f, RenderSettings.fogEndDistance);
		Assert.Equal(new Color(0.3f, 0.4f, 0.5f, 1), RenderSettings.ambientLight);
		Assert.Equal("Sky", RenderSettings.skybox.name);
		Assert.Equal(0.2f, RenderSettings.haloStrength);
		Assert.Equal(0.7f, RenderSettings.flareStrength);
		// SceneRenderSettings disables itself once it has applied its values.
		Assert.False(GameObject.Find("Settings").GetComponent<SceneRenderSettings>().enabled);

		foreach (string n in new[] { "Glow", "Sparks", "Trail" })
		{
			Renderer r = GameObject.Find(n).GetComponent<Renderer>();
			// 3200 is 200 above Unity's Transparent queue of 3000. The group sets m_layer to 2.
			Assert.Equal(3200, r.sharedMaterial.renderQueue);
			// Unity names a per-renderer material copy with an "(Instance)" suffix.
			Assert.EndsWith("(Instance)", r.sharedMaterial.name);
		}
		// Each renderer got its own instance: the shared asset keeps its queue.
		Assert.Equal(2000, glowShared.renderQueue);

		GameObject banner = GameObject.Find("Banner");
		// The featured material replaces the plain one, and ChangeMaterial then disables itself.
		Assert.Equal("Fancy", banner.GetComponent<Renderer>().sharedMaterial.name);
		Assert.False(banner.GetComponent<RENNOTIA.FeatureSupport.ChangeMaterial>().enabled);
	}
	[Fact]
	public void CameraShakeSwingsAndSettlesAndCameraModeKeepsOnlyTheChosenSet()
	{
		EngineHost.Reset();
		// GameData chooses TPS mode, so TPSCam, which starts inactive, should win over ClassicCam.
		List<GameObject> roots = ObjectBuilder.BuildScene(JArray.Parse(@"[
			{'name':'GameData','components':[{'type':'GameData','m_settings':{'m_isTPSCameraMode':true}}]},
			{'name':'ClassicCam','components':[{'type':'Camera'}]},
			{'name':'TPSCam','active':false,'components':[{'type':'Camera'}]},
			{'name':'Modes','components':[{'type':'CameraModeEnabler','m_classicMode':['#ClassicCam'],'m_TPSMode':['#TPSCam']}]},
			{'name':'Shaker','components':[{'type':'CameraShake','m_camera':'#TPSCam','m_degrees':5,'m_duration':0.42,'m_settleDownDuration':1.6}]}
		]"));
		GameObject classic = roots[1], tps = roots[2];

		EngineHost.Step();
		Assert.True(tps.activeSelf);
		// The camera set that was not chosen is destroyed rather than just deactivated.
		Assert.True(classic == null);

		roots[4].GetComponent<CameraShake>().ShakeCamera();
		float largest = 0f;
		// Records the largest angle away from identity over 15 frames. With m_degrees 5 it must
		// exceed 1 and stay within 5 plus a small tolerance.
		for (int i = 0; i < 15; i++)
		{
			EngineHost.Step();
			largest = Mathf.Max(largest, Quaternion.Angle(Quaternion.identity, tps.transform.localRotation));
		}
		Assert.True(largest > 1f && largest <= 5.01f, "swing " + largest);
		// After two more seconds the shake and its settle-down have ended, so the rotation is back
		// near identity.
		EngineHost.Run(2f);
		Assert.True(Quaternion.Angle(Quaternion.identity, tps.transform.localRotation) < 0.05f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FollowTargetTracksHidesAndRemovesItself()
	{
		EngineHost.Reset();
		// Both cameras are orthographic with size 5, and UIRoot sits 100 in x from the game origin
		// just as UICam sits 100 from GameCam. An enemy at (2,1,0) therefore maps to a local
		// position of (2,1,0) under UIRoot.
		List<GameObject> roots = ObjectBuilder.BuildScene(JArray.Parse(@"[
			{'name':'GameCam','position':[0,0,-10],'components':[{'type':'Camera','orthographic':true,'orthographicSize':5}]},
			{'name':'UICam','position':[100,0,-10],'components':[{'type':'Camera','orthographic':true,'orthographicSize':5}]},
			{'name':'Enemy','position':[2,1,0]},
			{'name':'UIRoot','position':[100,0,0],'children':[
				{'name':'HealthBar','components':[{'type':'SGSUIFollowTarget','target':'#Enemy','gameCamera':'#GameCam','uiCamera':'#UICam'}],
					'children':[{'name':'Bar'}]}]}
		]"));
		GameObject enemy = roots[2];
		GameObject bar = GameObject.Find("HealthBar");

		EngineHost.Step();
		AssertNear(new Vector3(2, 1, 0), bar.transform.localPosition);
		Assert.True(bar.transform.Find("Bar").gameObject.activeSelf);

		// At x=50 the enemy is out of GameCam's view: the child Bar is hidden and the last
		// position is kept.
		enemy.transform.position = new Vector3(50, 0, 0);
		EngineHost.Step();
		Assert.False(bar.transform.Find("Bar").gameObject.activeSelf);
		AssertNear(new Vector3(2, 1, 0), bar.transform.localPosition);

		enemy.transform.position = new Vector3(-3, -2, 0);
		EngineHost.Step();
		Assert.True(bar.transform.Find("Bar").gameObject.activeSelf);
		AssertNear(new Vector3(-3, -2, 0), bar.transform.localPosition);

		UnityEngine.Object.Destroy(enemy);
		// Two steps let the destroy take effect and the follower then remove its own object.
		EngineHost.Step();
		EngineHost.Step();
		Assert.True(bar == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TweenValueParticlesAndReleaseOnlyObjectsRunAsWritten()
	{
		EngineHost.Reset();

		GameObject tweened = new GameObject("Counter");
		List<float> seen = new List<float>();
		// Tweens from 10 to 20 over 1 second, so after 0.5 seconds the value is about 15.
		SGTweenValue tween = SGTweenValue.Begin(tweened, 10f, 20f, 1f);
		tween.SetOnUpdate(v => seen.Add(v));
		EngineHost.Run(0.5f);
		Assert.InRange(tween.value, 14.5f, 15.5f);
		EngineHost.Run(0.6f);
		// After 1.1 seconds in all, the value is clamped at the end and the tween disables itself.
		Assert.Equal(20f, tween.value);
		Assert.False(tween.enabled);
		// Comparing with a sorted copy shows the callback values never went down.
		Assert.Equal(seen.OrderBy(v => v), seen);
		// Begin on the same object updates the existing component, and a duration of 0 jumps
		// straight to the end value of 3.
		SGTweenValue.Begin(tweened, 0f, 3f, 0f);
		Assert.Equal(3f, tween.value);

		List<GameObject> roots = ObjectBuilder.BuildScene(JArray.Parse(@"[
			{'name':'Smoke','components':[{'type':'ParticleEmitter','minEmission':10,'maxEmission':20},
				{'type':'SGSRampDownParticle','m_rampDownTime':0.5}]},
			{'name':'Fire','active':false,'components':[{'type':'ParticleSystem'},{'type':'SGParticlePlayOnEnable','m_particle':'#Fire'}],
				'children':[{'name':'Embers','components':[{'type':'ParticleSystem'}]}]},
			{'name':'DevOnly','components':[{'type':'Debug_DestroyInRelease'}]}
		]"));
		GameObject smoke = roots[0], fire = roots[1], devOnly = roots[2];
		ParticleEmitter emitter = smoke.GetComponent<ParticleEmitter>();
		// Right after the build, the emitter is not yet emitting and DevOnly is already inactive.
		Assert.False(emitter.emit);
		Assert.False(devOnly.activeSelf);

		EngineHost.Step();
		Assert.True(emitter.emit);
		// The first step starts emission with the range halved, from 10..20 to 5..10.
		Assert.Equal(5f, emitter.minEmission);
		Assert.Equal(10f, emitter.maxEmission);
		Assert.True(devOnly == null);
		EngineHost.Run(1f);
		// After one more second, past the 0.5 second ramp-down, both ends have reached 0.
		Assert.Equal(0f, emitter.minEmission);
		Assert.Equal(0f, emitter.maxEmission);
		smoke.SetActive(false);
		smoke.SetActive(true);
		// Re-enabling restores the original 10..20 range and leaves emission off.
		Assert.Equal(10f, emitter.minEmission);
		Assert.Equal(20f, emitter.maxEmission);
		Assert.False(emitter.emit);

		ParticleSystem embers = fire.transform.Find("Embers").GetComponent<ParticleSystem>();
		Assert.False(embers.isPlaying);
		// Enabling Fire plays its own particle system and its child Embers.
		fire.SetActive(true);
		Assert.True(fire.GetComponent<ParticleSystem>().isPlaying);
		Assert.True(embers.isPlaying);
		Assert.Empty(EngineHost.Exceptions);
	}
}

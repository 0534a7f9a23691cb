/*
 * xUnit tests that run the game's standalone scripts one at a time inside the Engine stub. Each
 * test builds a few objects, steps frames with Engine.Frame and checks what the scripts leave
 * behind: transforms, shader globals, meshes, gizmo and debug lines, player prefs or logged calls.
 * The constructor runs before every test and clears the static state that would otherwise carry
 * over between tests. Go, Part and Track build the scenes, and Scroller with Run drives
 * ScrollActions by setting the pointer and button before each frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OutsideScriptsTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every one. It loads a scene
	/// whose setup does nothing, then clears the prefs, the time scale and the log, which are
	/// static and would otherwise leak from one test into the next.
	/// </summary>
	public OutsideScriptsTests()
	{
		Engine.RegisterScene("t", () => { });
		Engine.LoadScene("t");
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Engine.log.Clear();
	}

	static GameObject Go(string n, GameObject parent = null)
	{
		var g = new GameObject(n);
		// The parent setter keeps the world pose, so a child made here stays at the world origin
		// wherever its parent stands; moving the parent afterwards carries the child along.
		if (parent) g.transform.parent = parent.transform;
		return g;
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	/// <summary>
	/// Compares by the length of the difference, so a tiny error on all three axes still passes;
	/// the message shows both vectors.
	/// </summary>
	static void Near(Vector3 want, Vector3 got, float tol = 1e-3f) => Assert.True((want - got).magnitude < tol, want + " != " + got);

	static MeshRenderer Part(string n, GameObject parent = null, Material m = null)
	{
		// The vertices span (-1,-1,-1) to (1,1,1), so the bounds are a 2-unit cube about the
		// object's origin before any script touches them.
		var mesh = new Mesh { vertices = new[] { -Vector3.one, Vector3.one, new Vector3(1, -1, 0) }, triangles = new[] { 0, 1, 2 } };
		mesh.RecalculateBounds();
		var g = Go(n, parent);
		g.AddComponent<MeshFilter>().mesh = mesh;
		var r = g.AddComponent<MeshRenderer>();
		if (m != null) r.sharedMaterial = m;
		return r;
	}

	static PatchTerrainController Track()
	{
		var p = Go("PatchesGroup").AddComponent<PatchTerrainController>();
		// Disabled so the controller does no per-frame work; the tests need it only to exist under
		// the name PatchesGroup and, in one case, for getPositionZero.
		p.enabled = false;
		return p;
	}

	[Fact]
	public void RandomRotationTurnsAboutARandomAxisAt5To19DegreesASecondEitherWay()
	{
		// Twenty-four objects make it all but certain that both turning directions and different
		// axes turn up.
		var ts = Enumerable.Range(0, 24).Select(i => Go("r").AddComponent<RandomRotation>().transform).ToList();
		Frames(60);
		var q = ts.Select(t => t.rotation).ToList();
		// The turn of a unit quaternion is 2·acos(w); after 60 frames (one second) that angle in
		// degrees equals the speed per second. Min(1, w) keeps rounding from pushing acos out of
		// its domain.
		Assert.All(q, r => Assert.InRange(2 * System.Math.Acos(System.Math.Min(1, r.w)) * 180 / System.Math.PI, 4.99, 19.01));
		// The axis (a random rotation's euler angles) has no negative part, so x+y+z gives the way it turns.
		Assert.Contains(q, r => r.x + r.y + r.z > 0);
		Assert.Contains(q, r => r.x + r.y + r.z < 0);
		// Different x to y ratios mean the first two objects turn about different axes.
		Assert.NotEqual(q[0].x / q[0].y, q[1].x / q[1].y);
	}

	[Fact]
	public void VertexRotationTurnsItsStartAboutTheOriginAsTheEngineTurnsGameObject()
	{
		var v2 = Go("vertex2");
		var g = Go("GameObject");
		var v = Go("v").AddComponent<vertexRotation>();
		var start = new Vector3(1, 2, 3);
		v.transform.position = start;
		v.angles = new Vector3(30, 60, 20);
		Frames(2);
		// The vertex must end at start turned by Euler(angles) about the origin. The next line
		// then requires the object named GameObject to carry that same rotation, and vertex2,
		// which has no script, must stay where it was made.
		Near(Quaternion.Euler(v.angles) * start, v.transform.position);
		Near(g.transform.rotation * start, v.transform.position);
		Near(start, v2.transform.position);
	}

	[Fact]
	public void CurveControllerDriftsTheOffsetsToANewTargetEveryTwoSecondsWithoutJumps()
	{
		Go("c").AddComponent<CurveController>();
		var q = new List<Vector3>();
		for (int i = 0; i < 300; i++)
		{
			Engine.Frame();
			q.Add(Shader.GetGlobalVector("_QOffset"));
			// From the second frame on, the sky offset is a third of the track offset.
			if (i > 0) Near(q[i] / 3, Shader.GetGlobalVector("_SkyOffset"));
		}
		// From the third sample on, no frame may move the offset by 0.76 or more, so a new target
		// is reached by drifting, never by a jump.
		for (int i = 2; i < q.Count; i++) Assert.True((q[i] - q[i - 1]).magnitude < 0.76f, "jump at " + i);
		// Each drift of 2 s ends on its whole-number target, held for one frame.
		Near(q[121] / 2, q[60]);
		// Drifts take 120 frames and each end is held for one frame, so ends fall 122 frames apart
		// (121, then 243). Frame 60 is the middle of the first drift, and it must be half of 121,
		// so that drift starts from zero.
		foreach (int i in new[] { 121, 243 })
		{
			Assert.Equal(q[i], q[i + 1]);
			Near(new Vector3(Mathf.Round(q[i].x), Mathf.Round(q[i].y), 0), q[i]);
		}
		// The target at 299 differs from the first one, so a new target is drawn each time.
		Assert.NotEqual(q[121], q[299]);
	}

	[Fact]
	public void PatchTerrainControllerEditorSetsTheTrackShaderGlobalsFromItsFields()
	{
		var e = Go("e").AddComponent<PatchTerrainControllerEditor>();
		e.offset = new Vector4(1, 2, 3, 4);
		e.Smoothness = 7;
		Engine.Frame();
		// Changed after the first frame, so the check below proves the globals are written again
		// on later frames, not only at start.
		e.Amplification = 9;
		Engine.Frame();
		Assert.Equal(e.offset, Shader.GetGlobalVector("_TrOffset"));
		Assert.Equal(7, Shader.GetGlobalFloat("_TrSmooth"));
		Assert.Equal(9, Shader.GetGlobalFloat("_TrAmp"));
	}

	[Fact]
	public void BondResetsCentreTheMeshBoundsOnTheTrackOffsetAndBondsDebugWidensThem()
	{
		var track = Track();
		var d = Part("d");
		// BondsDebug goes on a part with no reset script, so only the widening is seen on d.
		d.gameObject.AddComponent<BondsDebug>();
		var a = Part("a");
		a.gameObject.AddComponent<ActiveBondReset>();
		var p = Part("p");
		p.gameObject.AddComponent<PasiveBondReset>();
		foreach (var r in new[] { a, p })
		{
			r.transform.position = new Vector3(3, 1, 10);
			r.transform.eulerAngles = new Vector3(20, 40, 10);
			r.transform.localScale = new Vector3(1, 2, 3);
		}
		Engine.Frame();
		// PasiveBondReset acts on this message, sent between the two frames, while ActiveBondReset
		// works on its own.
		p.gameObject.SendMessage("PasiveUpdate");
		Engine.Frame();
		// The 2-unit test mesh ends up 400 units on each side.
		Near(new Vector3(400, 400, 400), d.GetComponent<MeshFilter>().mesh.bounds.size);
		// Each reset part's bounds centre is its position shifted by the track's offset for that
		// position.
		foreach (var r in new[] { a, p })
			Near(r.transform.position + track.getPositionZero(r.transform.position), r.bounds.center);
		// Every one of the three parts must get a red wire cube drawn at its bounds centre.
		foreach (var r in new[] { d, a, p })
			Assert.Contains(Gizmos.drawn, g => g.shape == "WireCube" && (g.a - r.bounds.center).magnitude < 1e-3f && g.color.Equals(Color.red));
	}

	[Fact]
	public void CombineChildrenMergesTheChildMeshesPerMaterialAndHidesThem()
	{
		Material m1 = new Material(), m2 = new Material();
		GameObject one = Go("one"), two = Go("two");
		var parts = new[] { Part("a", one, m1), Part("b", one, m1), Part("c", two, m1), Part("d", two, m2) };
		parts[1].transform.localPosition = new Vector3(0, 2, 0);
		one.transform.position = new Vector3(5, 0, 0);
		// Object one holds two parts of one material; object two holds parts of two materials.
		one.AddComponent<CombineChildren>();
		two.AddComponent<CombineChildren>();
		Engine.Frame();
		// Every source renderer is turned off once its mesh has been merged.
		Assert.All(parts, r => Assert.False(r.enabled));
		var mesh = one.GetComponent<MeshFilter>().mesh;
		Assert.Equal(6, mesh.vertices.Length);
		// Vertex 3 is the first vertex of part b: local (-1,-1,-1) moved by b's local (0,2,0)
		// gives (-1,1,-1) in one's frame; one's world shift of (5,0,0) does not appear in it.
		Near(new Vector3(-1, 1, -1), mesh.vertices[3]);
		Assert.True(one.renderer.enabled && one.renderer.sharedMaterial == m1);
		// With two materials, object two gets one child named Combined mesh for each material,
		// each holding its single 3-vertex triangle.
		var combined = two.transform.Cast<Transform>().Where(t => t.name == "Combined mesh").ToList();
		Assert.Equal(2, combined.Count);
		Assert.Contains(combined, t => t.renderer.sharedMaterial == m1);
		Assert.Contains(combined, t => t.renderer.sharedMaterial == m2);
		Assert.All(combined, t => Assert.Equal(3, t.GetComponent<MeshFilter>().mesh.vertices.Length));
	}

	[Fact]
	public void MusicVisualizerRaisesTheBandOfAToneAndExampleClassDrawsItsSpectrum()
	{
		Track();
		var mm = Go("MusicManager");
		var clip = AudioClip.Create("tone", 12800, 1, 12800, false);
		// A phase step of π·5/16 per sample at 12800 samples a second is a tone of 12800·5/32 =
		// 2000 Hz.
		clip.SetData(Enumerable.Range(0, 12800).Select(i => (float)System.Math.Sin(System.Math.PI * i * 5 / 16)).ToArray(), 0);
		var src = mm.AddComponent<AudioSource>();
		src.clip = clip;
		src.Play();
		mm.AddComponent<MusicVisualizer>().aSource = src;
		Go("x").AddComponent<ExampleClass>();
		var c = new float[] { -1, -1, -1 };
		// Each band callback stores its last value; -1 marks a band that was never reported.
		MusicVisualizer.VisulizeC1 = v => c[0] = v;
		MusicVisualizer.VisulizeC2 = v => c[1] = v;
		MusicVisualizer.VisulizeC3 = v => c[2] = v;
		Engine.Frame();
		// 2000 Hz is bin 20 of 64 (100 Hz each), in the second of 5 bands (bins 14-25).
		Assert.True(c[0] >= 0 && c[2] >= 0 && c[1] > 1e-3 && c[1] > 100 * c[0] && c[1] > 100 * c[2], string.Join(" ", c));
		// All debug lines drawn in the frame are green spectrum lines.
		Assert.Equal(1022, Debug.lines.Count);
		Assert.All(Debug.lines, l => Assert.Equal(Color.green, l.color));
		// With 1024 bins over 0–6400 Hz (6.25 Hz each), 2000 Hz falls in bin 320, and the tallest
		// line ends at x = ln 320.
		Assert.Equal(Mathf.Log(320), Debug.lines.OrderBy(l => l.end.y).Last().end.x, 3);
	}

	[Fact]
	public void ComboMeterScalesTheFillAndShowsTheBoostForFourSeconds()
	{
		var m = Go("m");
		var fill = Go("Fill", Go("Meter", m));
		var vis = Part("Fill_Visual", fill);
		MeshRenderer on = Part("BoostON", m), off = Part("BoostOff", m);
		var text = Go("BoostText", m).transform;
		var c = m.AddComponent<ComboMeter>();
		c.fillcurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2));
		Engine.Frame();
		// Before any boost the text waits at local (0,5,0).
		Near(new Vector3(0, 5, 0), text.localPosition);
		// A fill of 0.3 leaves the boost off; 0.8 below turns it on.
		c.setFillVal(0.3f);
		Assert.True(off.enabled && !on.enabled);
		c.setFillVal(0.8f);
		// The fill of 0.8 becomes a y-scale of 1.6 on Fill and the same texture scale on its
		// visual.
		Near(new Vector3(1, 1.6f, 1), fill.transform.localScale);
		Vector2 scale = vis.material.mainTextureScale;
		Near(new Vector3(1, 1.6f, 0), new Vector3(scale.x, scale.y, 0));
		Assert.True(on.enabled && !off.enabled);
		// 235 frames is about 3.9 s, so the boost text still shows at the local origin; 10 more
		// frames pass 4 s and it goes back to (0,5,0).
		Frames(235);
		Near(Vector3.zero, text.localPosition);
		Frames(10);
		Near(new Vector3(0, 5, 0), text.localPosition);
	}

	[Fact]
	public void DifficultyAIIsTheSumOfTheLastEightHitsPlusOne()
	{
		var d = Go("d").AddComponent<DifficultyAI>();
		Engine.Frame();
		Assert.Equal(5, d.getCurrentDificultyLevel());
		// Eight minus hits give 8 + 1 = 9; a plus hit then pushes one minus out of the window of
		// eight and adds nothing, leaving 7 + 1 = 8.
		for (int i = 0; i < 8; i++) d.playerCollission(1, Sign.minus);
		Assert.Equal(9, d.getCurrentDificultyLevel());
		d.playerCollission(1, Sign.plus);
		Assert.Equal(8, d.getCurrentDificultyLevel());
	}

	[Fact]
	public void CheckPointScriptWritesTheZonesOnceAndKeepsThemOnLaterLaunches()
	{
		Go("a").AddComponent<CheckPointScript>();
		Engine.Frame();
		Assert.True(PlayerPrefs.HasKey("ZonesCleared[0]") && PlayerPrefs.HasKey("ZonesCleared[1]"));
		// The saved value is changed by hand, so after the reload the script must leave the
		// existing key alone and not write its default again.
		PlayerPrefs.SetInt("ZonesCleared[1]", 3);
		Engine.LoadScene("t");
		Go("b").AddComponent<CheckPointScript>();
		Engine.Frame();
		Assert.Equal(3, PlayerPrefs.GetInt("ZonesCleared[1]"));
	}

	static ScrollActions Scroller(out Transform group)
	{
		var cam = Go("cam").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		var area = Go("area");
		area.AddComponent<BoxCollider>();
		area.transform.localScale = new Vector3(10, 10, 1);
		var parent = Go("parent");
		parent.transform.localScale = new Vector3(2, 2, 2);
		group = Go("group", parent).transform;
		return new ScrollActions(area.transform, group, cam, 0, 0.2f);
	}

	// Holds the pointer px pixels up and right of the screen centre for n frames, scrolling each frame.
	static void Run(System.Action scroll, float px, bool down, int n)
	{
		Input.mousePosition = new Vector3(360 + px, 640 + px, 0);
		Input.SetMouseButton(down);
		for (int i = 0; i < n; i++) { scroll(); Engine.Frame(); }
	}

	[Fact]
	public void ScrollActionsDragWithinTheBoundsPlusPaddingAndSettleInsideOnRelease()
	{
		var modes = new System.Action<ScrollActions>[] { s => s.HorizontalScroll(-1, 1), s => s.VerticalScroll(-1, 1), s => s.BothScroll(new Rect(-1, -1, 2, 2)) };
		var moved = new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) };
		for (int k = 0; k < 3; k++)
		{
			Engine.LoadScene("t");
			var s = Scroller(out Transform g);
			System.Action scroll = () => modes[k](s);
			// The first frame with the button down at the centre only fixes the grab point, so the
			// group does not move.
			Run(scroll, 0, true, 1);
			Run(scroll, 64, true, 40);
			// A 64-pixel drag moves the group a quarter unit along the scrolled axes.
			Near(moved[k] * 0.25f, g.localPosition);
			Run(scroll, 640, true, 40);
			// A far drag stops at the bound of 1 plus the padding of 0.2.
			Near(moved[k] * 1.2f, g.localPosition);
			Run(scroll, 640, false, 120);
			// Once released, the group settles back inside the bound of 1.
			Near(moved[k], g.localPosition);
		}
	}

	[Fact]
	public void VerticalAutoScrollDriftsUntilTheFirstTouch()
	{
		var s = Scroller(out Transform g);
		// Untouched for 60 frames, the group drifts upward by itself.
		Run(() => s.VerticalAutoScroll(0, 9), 0, false, 60);
		float y = g.localPosition.y;
		Assert.True(y > 0.2f, "y " + y);
		// Two frames with the button down count as the first touch; after it the group stays put
		// even once released.
		Run(() => s.VerticalAutoScroll(0, 9), 0, true, 2);
		Run(() => s.VerticalAutoScroll(0, 9), 0, false, 60);
		Near(new Vector3(0, y, 0), g.localPosition);
	}

	[Fact]
	public void MoveAndRotateSamplesTweenThereAndBack()
	{
		var m = Go("m").AddComponent<MoveSample>().transform;
		var r = Go("r").AddComponent<RotateSample>().transform;
		int done = 0;
		// (frame at 60 a second, the mover's x, the rotator's turn about x in degrees)
		foreach (var (f, x, a) in new[] { (6, 0, 0), (30, .25, -3.38), (66, 2, 97.1), (84, 1.94, 90), (126, 0, -7.1), (144, .06, 0) })
		{
			Frames(f - done);
			done = f;
			Near(new Vector3((float)x, 0, 0), m.position, .01f);
			// For a turn about x alone, q = (sin(a/2), 0, 0, cos(a/2)), so 2·atan2(x, w) recovers
			// a in degrees, including the overshoots past 0 and 90 of the back easing.
			Assert.Equal(a, 2 * System.Math.Atan2(r.rotation.x, r.rotation.w) * 180 / System.Math.PI, 0.1);
		}
	}

	[Fact]
	public void SplineDrawsACyanLineThroughItsNodes()
	{
		var s = Go("s").AddComponent<spline>();
		var p = new[] { Vector3.zero, new Vector3(1, 2, 3), new Vector3(4, 0, 1) };
		s.nods = p.Select(v => { var t = Go("n").transform; t.position = v; return t; }).ToArray();
		Engine.Frame();
		// Only the two segments between consecutive nodes are drawn, in cyan, and nothing else.
		Assert.Equal(new[] { ("Line", p[0], p[1], Color.cyan), ("Line", p[1], p[2], Color.cyan) }, Gizmos.drawn);
	}

	[Fact]
	public void SampleInfoLaysOutItsLabelsAndOpensTheLinkWhenClicked()
	{
		const string url = "http://itween.pixelplacement.com";
		Go("i").AddComponent<SampleInfo>();
		Engine.Frame();
		// Label texts are reduced to Label, but the button must carry the link text exactly.
		Assert.Equal(new[] { "Label", "BeginHorizontal", "Label", "Button " + url, "EndHorizontal" }, GUILayout.laidOut.Select(l => l.StartsWith("Label ") ? "Label" : l));
		Assert.DoesNotContain("OpenURL " + url, Engine.log);
		// Clicking the button labelled with the link; the click takes effect on the next frame,
		// which must log the OpenURL call.
		GUILayout.clicks.Add(url);
		Engine.Frame();
		Assert.Contains("OpenURL " + url, Engine.log);
	}
}

/*
 * Drives the game from the main menu into a started team deathmatch and checks what the battle
 * draws and plays: the planar shadow map and its shader globals, the lamp flare mesh, the force
 * fields' team materials and the music. Every test enters through StartMatch. Sun finds whichever
 * object currently carries the PlanarShadowRenderer, so tests that disable or replace it read the
 * scene as it is at that moment.
 */
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Misc
{
	/// <summary>A battle's rendering and music, from the main menu's Play into a started team match.</summary>
	public class BattleLooksTests : GameTest
	{
		/// <summary>
		/// The mode is set after Play. The helper then waits, with a limit of 60, until the mode
		/// object reports a started match and the player's car exists. The two extra frames let the
		/// per-frame renderers run once with the player in place.
		/// </summary>
		void StartMatch()
		{
			StartInMenu();
			Gui.Get<MainMenuScreen>().Play();
			GameModePicker.GameMode = GameMode.TeamDeathmatch;
			Assert.True(Run(() => GameModePicker.instance != null && GameModePicker.instance.GameModeObject.MatchStarted && CarScript.Player != null, 60f));
			Frames(2);
		}

		static GameObject Sun { get { return Object.FindObjectOfType<PlanarShadowRenderer>().gameObject; } }

		[Fact]
		public void PlanarShadowsFollowTheCameraFromTheSunTurnedToThePlayer()
		{
			StartMatch();

			var texture = (RenderTexture)Shader.GetGlobalTexture("_PlanarShadowTexture");
			Assert.Equal(new[] { 1024, 384 }, new[] { texture.width, texture.height });
			Assert.Equal(RenderTextureFormat.RG16, texture.format);
			Assert.True(Shader.IsKeywordEnabled("ENABLE_PLANAR_SHADOWS"));
			// The main camera's spot in the shadow map is turned onto the map's left edge, 0.05 inside it.
			var camera = Shader.GetGlobalMatrix("_PlanarShadowMatrix_VP").MultiplyPoint(Camera.main.transform.position);
			Assert.Equal(-0.95f, camera.x, 3);
			Assert.Equal(0f, camera.y, 3);
			var anchor = Part<Transform>(Sun.GetComponent<ShadowRotator>(), "anchor");
			var toPlayer = (CarScript.Player.transform.position - anchor.position).normalized;
			// A dot product above 0.9999 between unit vectors keeps the sun's forward within about
			// 0.8 degrees of the line from the rotator's anchor to the player.
			Assert.True(Vector3.Dot(toPlayer, Sun.transform.forward) > 0.9999f);
		}

		[Fact]
		public void SwitchingTheShadowsOffClearsTheirMatrix()
		{
			StartMatch();

			// No frame passes before the checks, so the globals must be reset as the component is
			// disabled, not on a later render.
			Sun.GetComponent<PlanarShadowRenderer>().enabled = false;

			Assert.Equal(Matrix4x4.Scale(Vector3.zero), Shader.GetGlobalMatrix("_PlanarShadowMatrix_VP"));
			Assert.Same(Texture2D.whiteTexture, Shader.GetGlobalTexture("_PlanarShadowTexture"));
			Assert.False(Shader.IsKeywordEnabled("ENABLE_PLANAR_SHADOWS"));
		}

		[Fact]
		public void LampFlaresAreBillboardsAtTheLampsAndCulledWhenTurnedAway()
		{
			StartMatch();
			var flares = Object.FindObjectOfType<FlaresRenderer>();
			var mesh = Part<Mesh>(flares, "_mesh");
			var lamps = FlareProxy.Instances.Where(f => f.name == "Lamp").ToArray();
			// The first lamp is turned against the renderer's forward and the second along it. The
			// second counts as turned away, so its quad must collapse.
			lamps[0].transform.rotation = Quaternion.LookRotation(-flares.transform.forward);
			lamps[1].transform.rotation = Quaternion.LookRotation(flares.transform.forward);
			Frames(1);

			var vertices = mesh.vertices;
			// The mesh holds four vertices per proxy in FlareProxy.Instances order, so a lamp's
			// quad starts at its index times 4.
			Assert.Equal(FlareProxy.Instances.Count * 4, vertices.Length);
			int facing = FlareProxy.Instances.IndexOf(lamps[0]) * 4, away = FlareProxy.Instances.IndexOf(lamps[1]) * 4;
			// The facing lamp's first corner is the local point (-1, -1, 0), placed at the lamp
			// with the renderer's rotation and unit scale.
			var corner = Matrix4x4.TRS(lamps[0].transform.position, flares.transform.rotation, Vector3.one).MultiplyPoint3x4(new Vector3(-1, -1, 0));
			Assert.True((vertices[facing] - corner).magnitude < 1e-3f);
			Assert.All(vertices.Skip(away).Take(4), v => Assert.Equal(Vector3.zero, v));
		}

		[Fact]
		public void ForceFieldsShowTheirTeamsColour()
		{
			StartMatch();
			Frames(35);

			foreach (var look in Object.FindObjectsOfType<SwitchMaterial>())
			{
				// After 35 frames each field must wear the ally material when its team equals the
				// local Photon player's team, and the enemy material otherwise.
				bool mine = Part<Team>(look, "_team") == PhotonNetwork.player.GetTeam();
				Assert.StartsWith(mine ? "allyMaterial" : "enemyMaterial", look.GetComponent<Renderer>().sharedMaterial.name);
			}
		}

		[Fact]
		public void MatchPlaysABattleTrackInsteadOfTheMenuTrack()
		{
			StartMatch();
			Frames(35);

			var tracks = Object.FindObjectOfType<MusicController>().GetComponentsInChildren<AudioSource>(true);
			Assert.False(tracks.Single(t => t.name == "Menu").enabled);
			var playing = tracks.Single(t => t.enabled);
			Assert.StartsWith("Battle", playing.name);
			Assert.Equal(1f, playing.volume);
		}

		[Fact]
		public void ShadowMapComesBackWhenSwitchedOnAgainAndCastersMadeBeforeTheSunAreDrawn()
		{
			StartMatch();
			Sun.GetComponent<PlanarShadowRenderer>().enabled = false;
			Sun.GetComponent<PlanarShadowRenderer>().enabled = true;
			// One frame after re-enabling, the global texture is a render texture again instead of
			// the white fallback.
			Frames(1);
			Assert.IsType<RenderTexture>(Shader.GetGlobalTexture("_PlanarShadowTexture"));

			// A scene whose lamp comes up before its sun.
			Object.Destroy(Sun);
			// Destroy takes effect at the end of the frame, so a frame passes before the new sun
			// is made.
			Frames(1);
			var lamp = new GameObject("Lamp", typeof(MeshRenderer), typeof(PlanarShadowCaster));
			// The renderer is added after the caster already exists, so it must collect casters
			// present in the scene rather than wait for them to register.
			var sun = new GameObject("Sun", typeof(Camera), typeof(PlanarShadowRenderer)).GetComponent<PlanarShadowRenderer>();
			Assert.Contains(lamp.GetComponent<Renderer>(), Part<System.Collections.Generic.List<Renderer>>(sun, "_renderers"));
		}
	}
}

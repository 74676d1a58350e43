/*
 * Drives each scene-navigation button through a stepped player loop and checks its timed sequence.
 * A click enables the bottom tween and hides the models. Just over a second later the progress
 * panel appears with the tween reset to 0, then a partly filled progress bar shows, and finally
 * the named level loads. Two simpler buttons follow: one loads its level on the next step, the
 * other only raises the quit request.
 */
using UnityEngine;
using Xunit;

public class NavigationTests
{
	[Fact]
	public void NavigationButtonsTweenBackFollowTheLoadAndLoadTheirLevel()
	{
		var targets = new (System.Type button, string level)[]
		{
			(typeof(GotoHangar), "SelectModel_Hangar"),
			(typeof(GotoMainMenu), "MainMenuNew"),
			(typeof(GotoProfilePage), "YourProfile_UserStatistics"),
			(typeof(GotoSelectServer), "SelectServer_StartGame"),
		};
		foreach (var target in targets)
		{
			// Each button gets a fresh scene, and its four fields are assigned by reflection under
			// the names the button types declare.
			Host.Fresh();
			Component button = Host.Go("Button").AddComponent(target.button);
			UITweener bottom = Host.Add<UITweener>("Bottom");
			bottom.enabled = false;
			bottom.tweenFactor = 1f;
			UIPanel progress = Host.Add<UIPanel>("Progress");
			progress.enabled = false;
			UIProgressBar bar = Host.Add<UIProgressBar>("Bar");
			GameObject models = Host.Go("Models");
			target.button.GetField("ButtomContainer").SetValue(button, bottom);
			target.button.GetField("ProgressPanel").SetValue(button, progress);
			target.button.GetField("LoadingProgress").SetValue(button, bar);
			target.button.GetField("Models").SetValue(button, models);
			PlayerLoop.Step(0.1f);
			Assert.False(bar.gameObject.activeSelf);

			Host.Click(button);
			Assert.True(bottom.enabled);
			Assert.False(models.activeSelf);
			// 11 steps of 0.1 s (1.1 s) must leave the panel off, and 2 more (1.3 s) must have
			// turned it on, so the switch falls between those two times.
			Host.StepUntil(() => false, 11, 0.1f);
			Assert.False(progress.enabled);
			Host.StepUntil(() => false, 2, 0.1f);
			Assert.True(progress.enabled);
			Assert.Equal(0f, bottom.tweenFactor);
			Assert.True(Host.StepUntil(() => bar.gameObject.activeSelf, 5, 0.1f));
			Assert.True(bar.value > 0f && bar.value < 1f);
			Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == target.level, 10, 0.1f));
		}

		Host.Fresh();
		Host.Click(Host.Add<ToMainMenu>("ToMainMenu"));
		PlayerLoop.Step(0.1f);
		Assert.Equal("SimpleLoader", PlayerLoop.LoadedLevel);

		Assert.False(PlayerLoop.QuitRequested);
		Host.Click(Host.Add<ExitGameButtonClick>("Exit"));
		Assert.True(PlayerLoop.QuitRequested);
	}
}

/*
 * Checks the splash timing, picking a game in Intro by arrows or by buttons, that the choice is
 * stored and restored, and the Intro sounds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class IntroTests : SceneTest
{
    string Sprite => Get<Button>("Select").image.sprite.name;

    [Fact]
    public void SplashLoadsIntroAtFourAndAHalfSeconds()
    {
        float start = Time.time;
        // Waits of 0.05 s until 4.45 s have passed still find Presents; one more 0.1 s crosses 4.5
        // s.
        while (Time.time - start < 4.45f)
        {
            Do("wait 0.05");
        }
        Assert.Equal("Presents", SceneManager.sceneName);
        Do("wait 0.1");
        Assert.Equal("Intro", SceneManager.sceneName);
    }

    [Fact]
    public void ArrowsCycleTheChoicesAndSpaceLoadsTheChosenGame()
    {
        PlayerPrefs.SetInt("selectedScene", 0);
        Load("Intro");
        // From choice 0, Left wraps to the last entry, Equilibrium; three Rights pass 0 and 1 to
        // reach Quantum at 2, and two more reach choice 4, which Space stores and a reload shows
        // again.
        Do("press LeftArrow");
        Assert.Equal("Equilibrium", Sprite);
        Do("press RightArrow", "press RightArrow", "press RightArrow");
        Assert.Equal("Quantum", Sprite);
        for (int i = 0; i < 2; i++)
        {
            Do("press RightArrow");
        }
        Assert.Equal("Vibration", Sprite);

        Do("press Space", "wait 0.05");
        Assert.Equal("Vibration", SceneManager.sceneName);
        Assert.Equal(4, PlayerPrefs.GetInt("selectedScene"));

        Load("Intro");
        Assert.Equal("Vibration", Sprite);
    }

    [Fact]
    public void ButtonsWorkAsTheKeys()
    {
        PlayerPrefs.SetInt("selectedScene", 0);
        Load("Intro");
        Do("click Next", "click Next", "click Prev");
        Assert.Equal("Magnet", Sprite);
        Do("click Select", "wait 0.05");
        Assert.Equal("Magnet", SceneManager.sceneName);
    }
}

public class IntroSoundTests : SceneTest
{
    [Fact]
    public void IntroPlaysItsMusicWhenItLoads()
    {
        Load("Intro");
        Assert.Contains("play IntroMusic", lines);
    }

    [Fact]
    public void AnImmediateEffectCutsInWhileAPlainOneIsDropped()
    {
        Load("Intro");
        IntroSoundManager sound = IntroSoundManager.instance;
        // With effect 0 still playing, a plain effect 1 is dropped, and only the immediate call
        // plays it.
        sound.PlayEfx(0);
        sound.PlayEfx(1);
        Assert.DoesNotContain("play IntroEfx1", lines);
        sound.PlayEfx(1, true);
        Assert.Contains("play IntroEfx1", lines);
    }
}

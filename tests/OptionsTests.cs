/*
 * Checks that one horizontal tap changes the music volume, the mixer value, the label and plays
 * the slider sound, but only while the options menu sits on top of the main stack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void MusicSliderSetsVolumeMixerAndTextOnlyWhileShown()
    {
        StartProgramTests.Boot();
        StartProgramTests.Run("wait 70", "press Submit", "wait 60");
        SoundManager sound = SoundManager.Instance;
        StackMenuGlobalRegistry.GetMenuStack("Main").PushCommand(Scenes.OptionsMenu);
        Script.Execute("tap Menu_Horizontal 1");

        Assert.Equal(6, SoundManager.Instance.MusicVolume);
        Assert.Equal(-12f, sound.MusicControl.audioMixer.Values["MusicVolume"]);
        Assert.Equal("60", GameObject.Find("Music Volume").GetComponent<Text>().text);
        Assert.Equal(sound.SliderChangeClip, sound.transform.Find(AudioLayers.SFX).GetComponent<AudioSource>().LastOneShot);

        Script.Execute("press Back");
        // With the options menu popped, the same tap reaches the main menu instead and leaves the
        // volume at 6.
        Script.Execute("tap Menu_Horizontal 1");
        Assert.Equal("Main Menu", StackMenuGlobalRegistry.GetMenuStack("Main").Peek().MenuName);
        Assert.Equal(6, SoundManager.Instance.MusicVolume);
    }
}

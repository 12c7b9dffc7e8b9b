using System.Collections.Generic;
using System.Linq;
using DigitalRubyShared;
using UnityEngine;
using Xunit;

/// <summary>Swipes, drags, pinches and tweens, driven through the host's commands: level-select
/// paging, the world map's zoom, the landmark list's snap and the scene fade.</summary>
public class MotionTests : HostTest
{
    [Fact]
    public void SwipeLeftPagesForwardAndRightPagesBackNotPastEitherEnd()
    {
        Start(saved: () => ES2.Save(40, "userLevel"));
        Do("click GoSelectLevel");
        Assert.Contains("ui: Number \"1\"", Screen());
        // A swipe turns the page without the button's click.
        Assert.DoesNotContain("sound: buttonClip", Do("swipe -400 0"));
        Assert.Contains("ui: Number \"16\"", Screen());
        // A mostly vertical swipe or a short one does nothing.
        Do("swipe 100 -400", "swipe -60 0");
        Assert.Contains("ui: Number \"16\"", Screen());
        Do("swipe -400 30");
        List<string> screen = Screen();
        Assert.Contains("ui: Number \"31\"", screen);
        Assert.Contains("ui: LevelButton11 [levelLocked]", screen);
        Do("swipe -400 0");
        Assert.Contains("ui: Number \"31\"", Screen());
        Do("swipe 400 0");
        Assert.Contains("ui: Number \"16\"", Screen());
        Do("swipe 400 -30", "swipe 400 0");
        Assert.Contains("ui: Number \"1\"", Screen());
        // The arrow's dip and bounce tweens bring it back to where it stood.
        Do("wait 0.5");
        Assert.Equal(UIController.Instance.toLeftSelectLevelButtonImage.transform.localPosition.y,
            UIController.Instance.toRightSelectLevelButtonImage.transform.localPosition.y, 3);
    }

    [Fact]
    public void PinchZoomsTheWorldMapBetweenOneAndThreeAndADragMovesIt()
    {
        Start();
        Do("click GoWorldMap", "wait 0.5");
        Transform map = UIController.Instance.GetComponent<MapData>().worldMap.transform;
        Assert.Equal(1f, map.localScale.x);
        Do("pinch 2");
        Assert.Equal(2f, map.localScale.x, 3);
        Assert.Equal(2f, map.localScale.y, 3);
        Do("pinch 4");
        Assert.Equal(3f, map.localScale.x, 3);
        Do("pinch 0.5");
        Assert.Equal(1.5f, map.localScale.x, 3);
        Do("pinch 0.1");
        Assert.Equal(1f, map.localScale.x, 3);

        Do("swipe -300 200", "wait 1");
        Vector2 at = ((RectTransform)map).anchoredPosition;
        Assert.True(at.x <= -300f && at.y >= 200f, at.ToString());
        // Leaving puts the map back at its normal size and place.
        Do("pinch 2", "click OutWorldMap", "wait 0.5");
        Assert.Equal(1f, map.localScale.x);
        Assert.Equal(0f, map.localPosition.x);
    }

    [Fact]
    public void DragOnTheLandmarkListSnapsToTheNearestAndShowsItsName()
    {
        Start(saved: () => ES2.Save<int, bool>(Enumerable.Range(0, 21).ToDictionary(i => i, i => i % 2 == 1), "myFile.txt?tag=landmarkUserData"));
        Do("click GoWorldMap", "wait 0.5", "click ShowLandmarkScrollView", "wait 0.5");
        LandmarkScroller scroller = Engine.SceneObjects().Select(go => go.GetComponent<LandmarkScroller>()).First(s => s != null);
        RectTransform content = (RectTransform)scroller.transform;
        Assert.Contains("ui: NumberOfHold \"10/21\"", Screen());
        Assert.Contains("ui: LandmarkName \"???\"", Screen());

        // A fling coasts on past where the finger lifted, then snaps to the nearest landmark.
        Do("swipe -260 0");
        float lifted = content.anchoredPosition.x;
        Assert.True(lifted < -200f, lifted.ToString());
        Do("wait 3");
        float x = content.anchoredPosition.x;
        int k = Mathf.RoundToInt(-x / 200f);
        Assert.Equal(-200f * k, x, 1);
        Assert.True(x < lifted - 100f, x + " lifted at " + lifted);
        Assert.Contains("ui: LandmarkName \"" + (k % 2 == 1 ? GameManager.Instance.landmarkName[k] : "???") + "\"", Screen());

        // Dragged past the first landmark, the list is pulled back to it.
        Do("swipe 3000 0", "wait 3");
        Assert.Equal(0f, content.anchoredPosition.x, 1);
        Assert.Contains("ui: LandmarkName \"???\"", Screen());

        // Dragged 150 past the last landmark and 300 back in one drag (its drag events as the
        // host's), the release still flings on past the nearest landmark.
        Do("swipe -6000 0", "wait 3");
        Assert.Equal(-4000f, content.anchoredPosition.x, 1);
        Vector2 centre = new Vector2(540, 960);
        for (int i = 0; i <= 20; i++)
        {
            float dx = i <= 10 ? -15 * i : -150 + 30 * (i - 10);
            Input.SetTouches(new Touch { fingerId = 0, position = centre + new Vector2(dx, 0), phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
            host.Frames(1);
            if (i == 1) scroller.Scrolling(true);
        }
        Input.SetTouches();
        host.Frames(1);
        scroller.Scrolling(false);
        lifted = content.anchoredPosition.x;
        Do("wait 3");
        Assert.True(content.anchoredPosition.x > lifted + 100f, content.anchoredPosition.x + " lifted at " + lifted);
    }

    [Fact]
    public void SceneChangeFadesToBlackAndTheFadeInEndsWithTheOverlayHidden()
    {
        Start();
        UnityEngine.UI.Image black = UIController.Instance.fadingBlack;
        Assert.False(black.gameObject.activeSelf);
        Assert.Equal(0f, black.color.a);
        Do("click GoWorldMap", "wait 0.1");
        Assert.True(black.gameObject.activeInHierarchy);
        Assert.InRange(black.color.a, 0.2f, 0.95f);
        Assert.Equal(0f, black.color.r);
        Do("wait 0.15");
        Assert.Equal(3, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.True(black.gameObject.activeInHierarchy);
        Do("wait 0.3");
        Assert.False(black.gameObject.activeSelf);
        Assert.Equal(0f, black.color.a);
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 17 and 19: the links and extras of the main menu, and the widgets the prefabs carry.
/// </summary>
public class JobExtrasTests
{
    [Fact]
    public void MainMenuLinksAndExtrasDoWhatTheyName()
    {
        Host host = JobSteps.Menu();
        host.Tap("MoreApps");
        // MoreApps is gated: it first opens ChildLockPopup, and the Chartboost request is counted
        // only after AnswerGate passes the gate.
        Assert.Equal("ChildLockPopup", JobSteps.Popup());
        JobSteps.AnswerGate(host);
        Assert.Equal(1, ChartboostSDK.Chartboost.moreAppsRequests);
        host.Run(1.5f);
        host.Tap("RateUs");
        // RateUs is gated too, so no URL is opened until the gate is answered; the store page then
        // becomes entry 0.
        Assert.Empty(Application.openedURLs);
        JobSteps.AnswerGate(host);
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=APP_ID" }, Application.openedURLs);
        host.Run(1.5f);
        host.Tap("OurApps");
        host.Tap("Website");
        // OurApps and Website open without a gate, so their URLs follow at once as entries 1 and
        // 2.
        Assert.Equal("https://play.google.com/store/apps/dev?id=DEVELOPER_ID", Application.openedURLs[1]);
        Assert.Equal("https://example.org", Application.openedURLs[2]);
        host.Tap("NoReminder");
        // The default of 1 makes this check fail if the key was never written, so it proves that a
        // 0 was stored.
        Assert.Equal(0, PlayerPrefs.GetInt("ratereminder", 1));
        host.Tap("Log");
        host.Tap("Reload");
        Assert.Equal(new[] { "Main" }, SceneManager.loadedScenes);
        host.Tap("Quit");
        Assert.True(Application.quitRequested);
        host.Tap("Purchase");
        // With StoreStandIn.pays left false, the store answers the purchase as failed, and two
        // seconds later no popup is left.
        Assert.Equal("LoadingPopup", JobSteps.Popup());
        host.Run(2);
        Assert.Equal(0, ScreenManager.instance.popupsCount);
    }

    [Fact]
    public void MainMenuWidgetsShowDimTileAndCloseThemselves()
    {
        Host host = JobSteps.Menu();
        Assert.Equal("v1.0", JobSteps.Text(host, "Version"));
        Assert.True(host.Find("Quit").activeSelf);
        Assert.True(host.Find("OurApps").activeSelf);
        UIEventSetImageColor logo = host.Find("Logo").GetComponent<UIEventSetImageColor>();
        Assert.Contains(host.Find("Logo").GetComponent<Image>().color, logo.colorList);

        // One white triangle goes in; UIShadow must return six vertices. The first vertex is
        // shifted by about (3, -5.2) and the fourth keeps the original zero position, so the
        // shifted copy comes first in the stream.
        VertexHelper mesh = new VertexHelper();
        UIVertex vertex = new UIVertex { color = new Color32(255, 255, 255, 255) };
        mesh.AddUIVertexTriangleStream(new List<UIVertex> { vertex, vertex, vertex });
        host.Find("Flashcards/Name").GetComponent<UIShadow>().ModifyMesh(mesh);
        List<UIVertex> stream = new List<UIVertex>();
        mesh.GetUIVertexStream(stream);
        Assert.Equal(6, stream.Count);
        Assert.Equal(3f, stream[0].position.x, 2);
        Assert.Equal(-5.2f, stream[0].position.y, 1);
        Assert.Equal(Vector3.zero, stream[3].position);

        ExplosionAnimation.Play();
        // Play switches on the animation's first child, and that child is off again 4.2 seconds
        // later.
        GameObject confetti = host.Find("ExplosionAnimation").transform.GetChild(0).gameObject;
        Assert.True(confetti.activeSelf);
        host.Run(4.2f);
        Assert.False(confetti.activeSelf);

        Transform tile = MenuFloatingObjects.instance.transform.GetChild(0);
        Vector3 from = tile.position;
        // Dragging a tile 200 units to the right must move it more than 100 and give it a
        // Rigidbody2D. One second after release it is still further right, so it keeps moving
        // after the drag.
        host.Drag(tile.name, 200, 0);
        Assert.NotNull(tile.GetComponent<Rigidbody2D>());
        float released = tile.position.x;
        Assert.True(released - from.x > 100);
        host.Run(1);
        Assert.True(tile.position.x > released);

        host.Tap("Restore");
        host.Run(1);
        ScreenDimmer dimmer = ScreenManager.instance.dimmer;
        // One second after Restore, both dimmer sets are shown and the current screen is hidden.
        // The RestoreNotification popup only follows two seconds later.
        Assert.True(dimmer.dim);
        Assert.True(dimmer.firstSet[0].gameObject.activeSelf && dimmer.secondSet[0].gameObject.activeSelf);
        Assert.False(ScreenManager.instance.currentScreen.gameObject.activeSelf);
        host.Run(2);
        Assert.Equal("RestoreNotification", JobSteps.Popup());
        TimedEvent autoClose = host.Find("RestoreNotification/AutoClose").GetComponent<TimedEvent>();
        host.Run(2.5f);
        // The AutoClose component is still there after 2.5 seconds and gone 0.7 seconds later, yet
        // the popup stays open. It closes one more second after that, when the dim lifts and the
        // screen is shown again.
        Assert.True(autoClose != null);
        host.Run(0.7f);
        Assert.True(autoClose == null);
        Assert.Equal("RestoreNotification", JobSteps.Popup());
        host.Run(1);
        Assert.Equal(0, ScreenManager.instance.popupsCount);
        Assert.False(dimmer.dim);
        Assert.False(dimmer.firstSet[0].gameObject.activeSelf);
        Assert.True(ScreenManager.instance.currentScreen.gameObject.activeSelf);

        // The lambda sets the platform before the menu is built; on iPhone the Quit object is
        // missing, and Find throws for an unknown name.
        host = JobSteps.Menu(() => Application.platform = RuntimePlatform.IPhonePlayer);
        Assert.Throws<System.ArgumentException>(() => host.Find("Quit"));
    }

    [Fact]
    public void ScreenChangeSlidesThemesAndShowsThePackImages()
    {
        Host host = JobSteps.Menu();
        Transform paper = UIBackground.instance.transform.FindChild("PaperContainer");
        host.Tap("Flashcards");
        host.Run(0.6f);
        RectTransform packMenu = ScreenManager.instance.currentScreen.rectTransform;
        // At 0.6 seconds the slide is mid-way: the pack menu is still off to the right, the main
        // menu is moving off to the left, and the paper has shifted.
        Assert.InRange(packMenu.anchoredPosition.x, 1, 1023);
        Assert.InRange(host.Find("MainMenu").GetComponent<RectTransform>().anchoredPosition.x, -1023, -1);
        Assert.NotEqual(0f, paper.localPosition.x);
        host.Run(2);
        Assert.Equal(Vector2.zero, packMenu.anchoredPosition);
        // Once the slide ends, the ScreenMover component has been removed from the canvas and the
        // paper rests at depth 10.
        Assert.Null(host.canvas.GetComponent<ScreenMover>());
        Assert.Equal(10f, paper.localPosition.z);
        Transform cloud = MenuStaticObjects.instance.transform.GetChild(0);
        Assert.False(cloud.gameObject.activeSelf);
        host.Run(4);
        SpriteRenderer[] blobs = UIBackground.instance.GetComponentsInChildren<SpriteRenderer>().Where(r => r.name == "BlobImage").ToArray();
        Assert.Equal(2, blobs.Length);
        // Each blob's colour must lie within a summed RGB difference of 0.05 of one of the mode 1
        // stain colours, instead of matching one exactly.
        Assert.All(blobs, b => Assert.Contains(UIBackground.instance.mode1Theme.stainColors, c => Mathf.Abs(c.r - b.color.r) + Mathf.Abs(c.g - b.color.g) + Mathf.Abs(c.b - b.color.b) < 0.05f));
        Image header = host.Find("Header").GetComponent<Image>();
        Assert.Equal(header.GetComponent<UISetImageTheme>().theme1Color, header.color);

        host.Tap("Food");
        host.Run(1);
        // Food is locked, so the tap opens BuyPackPopup with the locked cover and a sample
        // thumbnail named 1_thumb to 6_thumb.
        Assert.Equal("food_locked", host.Find("BuyPackPopup/Cover").GetComponent<Image>().sprite.name);
        Assert.Matches("^[1-6]_thumb$", host.Find("BuyPackPopup/Sample").GetComponent<Image>().sprite.name);
        host.Key(KeyCode.Escape);
        host.Run(1);
        // Writes clips for the animals pack so the game screen has a sound to play for the word.
        JobSteps.WriteWordClips("animals", 8);
        host.Tap("Animals");
        host.Run(3);
        Assert.Equal("animals_unlocked", host.Find("PackCover").GetComponent<Image>().sprite.name);
        GameSettings.Part word = GameFlashcards.flashcards.currentPart;
        Assert.Equal(word.word.en, JobSteps.Text(host, "Hint"));
        host.Tap("Hint");
        Assert.NotNull(JobSteps.Sound("animals/" + word.id));

        host.Key(KeyCode.Escape);
        host.Run(2.5f);
        host.Key(KeyCode.Escape);
        host.Run(2.5f);
        // After two Escapes back to the main menu, the cloud that was hidden on the pack menu
        // shows again at (512, 40, 0).
        Assert.True(cloud.gameObject.activeSelf);
        Assert.Equal(new Vector3(512, 40, 0), cloud.localPosition);
    }
}

/*
 * Utility script tests use bare scenes with no match. Setup runs inside Scene.Run or a Frame, and
 * the pointer handlers are called directly.
 */
using Photon.Chat.UtilityScripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UtilityScriptsTests
{
    [Fact]
    public void EventSystemSpawnerAddsOneOnlyWhenTheSceneHasNone()
    {
        var empty = new Scene();
        var served = new Scene();
        empty.Run(() => new GameObject("Spawner").AddComponent<EventSystemSpawner>());
        served.Run(() =>
        {
            new GameObject("Spawner").AddComponent<EventSystemSpawner>();
            // The existing EventSystem is added after the spawner but before the first frame, so
            // the spawner sees it when it starts.
            new GameObject("Existing").AddComponent<EventSystem>();
        });
        empty.Frame();
        served.Frame();

        GameObject spawned = Match.In(empty, () => GameObject.Find("EventSystem"));
        Assert.NotNull(spawned.GetComponent<EventSystem>());
        Assert.NotNull(spawned.GetComponent<StandaloneInputModule>());
        Assert.Single(Match.In(served, () => Object.FindObjectsOfType<EventSystem>()));
    }

    [Fact]
    public void OnStartDeleteRemovesItsObjectAndChildrenOnTheFirstFrame()
    {
        var scene = new Scene();
        GameObject parent = null, child = null;
        scene.Run(() =>
        {
            parent = new GameObject("Splash");
            parent.AddComponent<OnStartDelete>();
            child = new GameObject("Logo");
            child.transform.SetParent(parent.transform);
        });
        scene.Frame();

        // The locals still hold both objects, so == null passing means they were destroyed, the
        // child together with its parent.
        Assert.True(parent == null);
        Assert.True(child == null);
        Assert.Empty(scene.Objects);
    }

    [Fact]
    public void TextButtonTransitionFollowsThePointerOnlyWhileInteractable()
    {
        var scene = new Scene();
        TextButtonTransition transition = null;
        scene.Run(() =>
        {
            transition = new GameObject("Button").AddComponent<TextButtonTransition>();
            transition.Selectable = transition.gameObject.AddComponent<Selectable>();
        });
        // A Text is found although only the transition was added, so adding the transition brings
        // a Text along.
        Text text = transition.GetComponent<Text>();

        transition.OnPointerEnter(new PointerEventData());
        Assert.Equal(Color.black, text.color);
        transition.OnPointerExit(new PointerEventData());
        Assert.Equal(Color.white, text.color);

        // While the button is not interactable, entering leaves the color white.
        transition.Selectable.interactable = false;
        transition.OnPointerEnter(new PointerEventData());
        Assert.Equal(Color.white, text.color);

        transition.Selectable.interactable = true;
        transition.OnPointerEnter(new PointerEventData());
        // Deactivating while hovered resets the color to white. Reactivating resets it to white
        // again even after it was set to black by hand.
        transition.gameObject.SetActive(false);
        Assert.Equal(Color.white, text.color);
        text.color = Color.black;
        transition.gameObject.SetActive(true);
        Assert.Equal(Color.white, text.color);
    }
}

/*
 * Drives the level-select panel. The intro drops the panel in from 3 units above its resting place
 * with an elastic ease over 1.5 seconds and shows ticket counts from PlayerPrefs, defaulting to 0.
 * The outro lifts it 9 units over 0.6 seconds and deactivates it when that tween completes. Each
 * Select method pulses the chosen pane, colours it white, greys the other two and sets
 * ObjectFactory.ActiveLevel. Start must run before PlayIntro or PlayOutro, since both tween
 * relative to the resting position captured there.
 */
using UnityEngine;
using Holoville.HOTween;
using Global;

public class LevelSelectPanel : MonoBehaviour
{

    public tk2dSprite LevelSelect;

    public tk2dSprite junglePane;
    public tk2dSprite candyPane;
    public tk2dSprite snowPane;

    private Vector3 startPosition;

    public tk2dTextMesh jungleTickets;
    public tk2dTextMesh candyTickets;

    // Use this for initialization
    void Start()
    {
        // Only the jungle and candy panes are greyed here; the snow pane keeps its own colour
        // until a selection changes it.
        junglePane.color = Color.gray;
        candyPane.color = Color.gray;

        startPosition = LevelSelect.transform.localPosition;
    }

    public void PlayIntro()
    {
        jungleTickets.text = PlayerPrefs.GetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString(), 0).ToString();
        candyTickets.text = PlayerPrefs.GetInt(PlayerPrefsVariable.CandyTicketsEarned.ToString(), 0).ToString();

        Vector3 jumpUp = startPosition;
        jumpUp.y += 3f;
        LevelSelect.gameObject.transform.localPosition = jumpUp;
        // Killing any running tween first stops an unfinished outro from calling DisablePanel
        // after the intro has begun.
        HOTween.Kill(LevelSelect.gameObject.transform);
        HOTween.To(LevelSelect.gameObject.transform, 1.5f, new TweenParms().Prop("localPosition", startPosition).Ease(EaseType.EaseOutElastic));
        LevelSelect.gameObject.SetActive(true);
    }

    private void PulseIcon(tk2dSprite sprite, float time)
    {
        // Jumps to 110% scale and springs back to 100% with an elastic ease over the given time.
        sprite.gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        HOTween.To(sprite.gameObject.transform, time, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutElastic));
    }

    public void PlayOutro()
    {
        Vector3 jumpUp = startPosition;
        jumpUp.y += 9;
        // Stops an unfinished intro so it cannot pull the panel back down while it rises.
        HOTween.Kill(LevelSelect.gameObject.transform);
        HOTween.To(LevelSelect.gameObject.transform, 0.6f, new TweenParms().Prop("localPosition", jumpUp).Ease(EaseType.EaseOutQuad).OnComplete(DisablePanel));

    }

    private void DisablePanel()
    {
        LevelSelect.gameObject.SetActive(false);
    }

    public void ClearBuySticker()
    {

    }

    public void SelectSnowPark()
    {
        PulseIcon(snowPane, 0.7f);
        snowPane.color = Color.white;
        candyPane.color = Color.gray;
        junglePane.color = Color.gray;
        ObjectFactory.ActiveLevel = Level.Snow;

    }

    public void SelectJunglePark()
    {
        PulseIcon(junglePane, 0.7f);
        junglePane.color = Color.white;
        candyPane.color = Color.gray;
        snowPane.color = Color.gray;
        ObjectFactory.ActiveLevel = Level.Jungle;

    }

    public void SelectCandyPark()
    {
        PulseIcon(candyPane, 0.7f);
        candyPane.color = Color.white;
        junglePane.color = Color.gray;
        snowPane.color = Color.gray;
        ObjectFactory.ActiveLevel = Level.Candy;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

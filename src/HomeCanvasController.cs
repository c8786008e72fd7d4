/*
 * Animates the home title screen. Init records the resting position or scale of the title pieces
 * and the play button, then moves them off screen or shrinks them to zero. ShowModel plays them
 * back in with DOTween sequences while the DragonBones armature plays its intro. Init has to run
 * before ShowModel: otherwise the stored targets keep their zero defaults and the pieces tween to
 * the origin.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;

public class HomeCanvasController : GameUICanvas
{
    #region Serialize Fields

    [Header("Model")]
    public UnityArmatureComponent _anim;

    [Header("Title")]
    public RectTransform _titleBg;

    public RectTransform _titleBallet;

    public RectTransform _titleHiphop;

    public RectTransform _titleVS;

    [Header("Button Play")]
    public RectTransform _btnPlay;


    #endregion

    #region Private Fields

    private Vector2 _titleBgPos = Vector2.zero;

    private Vector2 _titleBalletPos = Vector2.zero;

    private Vector2 _titleHiphopPos = Vector2.zero;

    private Vector3 _titleVSScale = Vector3.one;

    private Vector3 _btnPlayScale = Vector3.one;


    #endregion

    #region Message Methods

    public override void Init()
    {
        base.Init();

        _titleBgPos = _titleBg.anchoredPosition;
        // The stored values become the tween targets in ShowTitle and ShowBtnPlay. The background
        // is pushed to y 400, the ballet and hiphop titles to x -1200 and 1200, and the VS mark
        // and play button are scaled to zero.
        _titleBg.anchoredPosition = new Vector2(_titleBgPos.x, 400);

        _titleBalletPos = _titleBallet.anchoredPosition;
        _titleBallet.anchoredPosition = new Vector2(-1200, _titleBalletPos.y);

        _titleHiphopPos = _titleHiphop.anchoredPosition;
        _titleHiphop.anchoredPosition = new Vector2(1200, _titleHiphopPos.y);

        _titleVSScale = _titleVS.localScale;
        _titleVS.localScale = Vector3.zero;

        _btnPlayScale = _btnPlay.localScale;
        _btnPlay.localScale = Vector3.zero;

    }

    #endregion

    /// <summary>
    /// At time 0 the play button grows and animation "1" plays once, and the title follows 0.5 s
    /// later. When the armature reports COMPLETE it switches to "huxi", and the optional callback
    /// runs 1 s after that. The listener is added on every call and stays registered.
    /// </summary>
    public void ShowModel(CallbackType.CallbackV callback = null)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
            ShowBtnPlay();
            _anim.animation.Play("1", 1);
            _anim.AddEventListener(DragonBones.EventObject.COMPLETE, (type, eventObject) =>
            {
                _anim.animation.Play("huxi", -1);
                Sequence sequence2 = DOTween.Sequence();
                sequence2.AppendInterval(1);
                sequence2.AppendCallback(()=> 
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            });
        });
        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(() =>
        {
            ShowTitle();
        });
    }

    private void ShowTitle()
    {
        AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_BENCHBAR_MOVE_IN, 1f, 0f);

        Sequence sequence = DOTween.Sequence();
        // The background drops in over 0.9 s, the ballet and hiphop titles then slide in together
        // for 0.3 s, and VS pops in for 0.2 s, for 1.4 s in total.
        sequence.Append(_titleBg.DOAnchorPos(_titleBgPos, 0.9f).SetEase(Ease.OutBack));
        sequence.Append(_titleBallet.DOAnchorPos(_titleBalletPos, 0.3f).SetEase(Ease.OutBack));
        sequence.Join(_titleHiphop.DOAnchorPos(_titleHiphopPos, 0.3f).SetEase(Ease.OutBack));
        sequence.Append(_titleVS.DOScale(_titleVSScale, 0.2f).SetEase(Ease.OutBack));
    }

    private void ShowBtnPlay()
    {
        Sequence sequence = DOTween.Sequence();
        // The button grows for 0.8 s, then squashes and stretches forever. With a rest scale of 1
        // it starts at (0.8, 1.1) and yoyos to (1.2, 0.9) every 0.5 s.
        sequence.Append(_btnPlay.transform.DOScale(_btnPlayScale, 0.8f));
        sequence.AppendCallback(()=>
        {
            _btnPlay.localScale = _btnPlayScale + new Vector3(-0.2f, +0.1f, 0f);
            _btnPlay.DOScale(_btnPlayScale + new Vector3(+0.2f, -0.1f, 0f), 0.5f).SetLoops(-1, LoopType.Yoyo);
        });
    }




}

using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


public class PopUpBuildersBusy : PopUpBase
{
    #region Переменные.

    private Construct _currentConstruct;
    private ObscuredInt _premPrice;
    private CameraStates _cameraState;

    public GameObject OkButton;
    public GameObject ExitButton;
    public tk2dTextMesh PriceText;

    #endregion

    #region Методы.

    /// <summary>
    /// Показать меню.
    /// </summary>
    public override void ShowMenu()
    {
        // The camera state is stored before base.ShowMenu, which can change it, so CloseMenu can
        // restore it.
        _cameraState = GlobalVars.Instance.cameraStates;
        base.ShowMenu();

        UpdateCurrentConstruct();

        _premPrice = Utils.CalculateSpeedUpPrice((int)(float)_currentConstruct.timeToBuild);
        PriceText.text = Helper.GetCostView(_premPrice);
    }

    /// <summary>
    /// Скрыть меню.
    /// </summary>
    public override void CloseMenu()
    {
        base.CloseMenu();

        GlobalVars.Instance.cameraStates = _cameraState;
    }

    /// <summary>
    /// Обновление.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Recomputed every frame because the remaining build time keeps dropping, and with it the
        // price.
        _premPrice = Utils.CalculateSpeedUpPrice((int)(float)_currentConstruct.timeToBuild);
        PriceText.text = Helper.GetCostView(_premPrice);
    }

    /// <summary>
    /// Метод, проверяющий нажатие кнопок объектов.
    /// </summary>
    /// <param name="go">Объект</param>
    protected override void CheckTap(GameObject go)
    {
        if (go == OkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            // If the player lacks popcorn, the buy menu is shown instead, and this popup is
            // closed either way. It is closed first so the buy menu sees the restored camera state.
            CloseMenu();
            if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(_premPrice, OkButton))
            {
                Utils.ChangeStars(-_premPrice);
                // The timer is set to zero before FinishBuild, and the popcorn cost was taken just
                // before.
                _currentConstruct.timeToBuild = 0f;
                _currentConstruct.FinishBuild();
            }

            gameObject.SetActive(false);
        }
        else if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }

    /// <summary>
    /// Picks the construction under way with the shortest remaining time. If none is under way, the
    /// field keeps its old value, which may be null.
    /// </summary>
    private void UpdateCurrentConstruct()
    {
        var allConstructs = GlobalVars.Instance.allConstructs.Where(t => t.state == Construct.States.underConstruction).ToList();
        var currentTimeToBuild = float.MaxValue;

        foreach (var construct in allConstructs)
        {
            if (construct.timeToBuild < currentTimeToBuild)
            {
                currentTimeToBuild = construct.timeToBuild;
                _currentConstruct = construct;
            }
        }
    }

    #endregion
}

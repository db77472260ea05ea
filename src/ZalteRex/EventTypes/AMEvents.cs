namespace ZalteRex.EventTypes
{
  /// <summary>
  /// Holds the message keys sent between app-manager and UI-view code; sender and listener must use
  /// the same constant, so changing a value silently breaks any listener still matching the old
  /// string.
  /// </summary>
  public static class AMEvents
  {
    #region ===========APP MANAGER EVENTS
    /// <summary>
    /// The "mg_" prefix is shared by most keys here; the UnityAds keys further down use "rennovia_"
    /// instead, so do not rely on one prefix to filter this class's messages.
    /// </summary>
    public const string sysRestartApp = "mg_SysRestartApp";

    public const string uiViewMode = "CyreDorUIViewMode";

    /// <summary>
    /// Kept with the same string as uiViewMode, so callers using either name raise and receive the
    /// same message; the two values must stay equal while this field exists.
    /// </summary>
    [System.Obsolete("use field uiViewMode")]
    public const string UIViewMode = "CyreDorUIViewMode";
    #endregion

    #region ==========UIVIEW EVENTS
    // pars'str'[UI_TYPE] pars'UIViewEventData'
    public const string langUI = "CyreDorUIViewEvent.LangUI";


    // pars'str'[UI_VIEW_KEY_NAME]
    public const string beforeCreateUIView = "CyreDorUIViewEvent.BeforeCreateUIView";


    // pars'str'[UI_VIEW_KEY_NAME]
    public const string cancelCreateUIView = "CyreDorUIViewEvent.CancelCreateUIView";


    // pars'str'[UI_VIEW_KEY_NAME]
    public const string createUIView = "CyreDorUIViewEvent.CreateUIView";


    // pars'str'[UI_VIEW_KEY_NAME]
    public const string showUIView = "CyreDorUIViewEvent.ShowUIView";


    // pars1'str'[UI_VIEW_KEY_NAME]
    public const string breakCloseUIView = "CyreDorUIViewEvent.breakCloseUIView";


    // pars1'str'[UI_VIEW_KEY_NAME]
    // pars2'UIViewEventData'[UIEventData.Empty] {{ uiCloseMode = UIViewCloseModeE.All }}
    public const string closeUIView = "CyreDorUIViewEvent.CloseUIView";


    // pars'str'[UI_VIEW_KEY_NAME]
    public const string afterCloseUIView = "CyreDorUIViewEvent.AfterCloseUIView";



























    // события UIVIEW
    //==============

    // pars1'int'[World-size] - подгоняем размер сцены под камеру
    public const string uiCameraSizeToUIView = "mg_uiCamSizeToUIView";

    // pars1'str[0..x]'[GameObject-name'ы'] - активируем игровые объекты
    public const string uiActiveMainSceneObjects = "mg_uiActiveMSObjects";

    // pars1'bool'[true,false] - активируем enabled скриптов сценариев
    public const string uiEnableMainScenario = "mg_uiEnableMainScenario";


    // pars1'float'[время fade] - рисуем спрайты fade-msk
    // pars2'float'[стартовая прозрачность] pars3'float'[конечная прозрачность]
    // pars4'Color32'[цвет fade-msk] pars5''[экран, угол] pars6'int'[номер layer]
    public const string uiStartScreenFading = "mg_uiStartFading";


    // pars1'float'[0..1] - пошаговая обработка fade-msk
    public const string uiRunScreenFading = "mg_uiRunFading";


    // pars1'bool[true - глобавльное событие, false - локальное событие] - fade-msk выполнил работу
    public const string uiEndScreenFading = "mg_uiEndFading";


    // pars1'float'[x] - координата любого касания по экрану
    // pars2'float'[y] - координата любого касания по экрану
    public const string uiSPTapActiveItem = "mg_uiSPTapActiveItem";


    // pars1'int'[navigatorIndex] - данный навигатор касаний
    // pars2'float'[x] pars3'float'[y] - координаты касания
    public const string uiSPTapNavItem = "mg_uiSPTapNavItem";


    // pars1'int'[navigatorIndex] - данный навигатор длинных касаний
    // pars2'float'[x] pars3'float'[y] - координаты касания
    public const string uiSPLongTapNavItem = "mg_uiSPLongTapNavItem";


    // pars1'bool'[enableLoopFirstAndLast] - шаблон закончил обработку перемещения
    // pars2'direction'[DirectionStepE] - направление для перемещения 
    // pars3'int'[cellControlIndexNew] - текущий индекс ячейки шаблона
    // pars4'float'[cellInfoNew.normal] - смещение в группе ячеек 
    public const string uiSPMoveFinished = "mg_uiSPMoveFinished";






    // события UIVIEW [Platform Info - Google Play]
    // ============================================

    // pars1'bool'[true - граждания не был подтвержден, от продолжить] - платформа GP требует показать информацию о платности
    public const string pgShowUIView = "mg_pgShowUIView";

    // граждания не был подтвержден, продолжить
    public const string pgSuccess = "mg_pgSuccess";

    // pars1'int'[id закрытия для платформам] - граждания не был подтвержден, NO - продолжать не возможно
    public const string pgReject = "mg_pgReject";





    // события UIVIEW [On-Line]
    // =============================

    // pars1'bool'[true] - сообщаем об обновлении данных в админке
    public const string cpRemoteUpdateData = "mg_cpRemoteUpdateData";







    // события UIVIEW [Photo-Frame]
    // =============================

    // pars1'string'[координаты и размер] pars2'string'[ 'button-tap', 'cancel', 'tool', 'scale', 'move', 'rotate' ] - действие с рамкой фотоснимка - расчет остальных режимов
    public const string cpStampAction = "mg_cpStampAction";

    // pars1'float'[изменение значения] pars2'string'[координаты и размер] pars3'string'[ 'scale', 'move', 'rotate' ] - действие с рамкой фотоснимка - расчет параметров
    public const string cpStampUpdate = "mg_cpStampUpdate";


    // pars'GameObject'[spot-skyfield] pars'GameObject'[photo-stamp] pars'Rect'[массштаюируемая область] - фотокамера создала новый снимок!
    public const string cpBeforeCreateUIView = "mg_cpBeforeCreateUIView";

    // pars'str'[view-key] нет нового снимка
    public const string cpCancelCreateUIView = "mg_cpCancelCreateUIView";

    // pars'str'[view-key]
    public const string cpCreateUIView = "mg_cpCreateUIView";

    // pars'str'[view-key]
    public const string cpShowUIView = "mg_cpShowUIView";

    // pars'str'[view-key]
    public const string cpCloseUIView = "mg_cpCloseUIView";

    // pars'str'[view-key]
    public const string cpAfterCloseUIView = "mg_cpAfterCloseUIView";





    // события UIVIEW [Find-Video-Targets]
    // ==================================

    // Сообщают о действие с основной кнопки !!!
    // =========================================

    // событие - касание основной кнопки
    // pars1'int'[STU_Touch] pars2'int'[номер стадии]
    public const string fvtAction = "mg_fvtAction";





    // pars'str'[view-key] 
    public const string gfvBeforeCreateUIView = "mg_gfvBeforeCreateUIView";

    /// <summary>
    /// Takes the same view-key parameter as the other gfv view messages; it marks the case where
    /// the view is not created after gfvBeforeCreateUIView.
    /// </summary>
    public const string gfvCancelCreateUIView = "mg_gfvCancelCreateUIView";

    // pars'str'[view-key]
    public const string gfvCreateUIView = "mg_gfvCreateUIView";

    // pars'str'[view-key]
    public const string gfvShowUIView = "mg_gfvShowUIView";

    // pars'str'[view-key]
    public const string gfvCloseUIView = "mg_gfvCloseUIView";

    // pars'str'[view-key]
    public const string gfvAfterCloseUIView = "mg_gfvAfterCloseUIView";






    // события UIVIEW [In-App-Purchase]
    // ================================

    // pars'bool'[true] - отправка запроса о продуктах в магазины
    public const string iapRequestProductData = "mg_iapReqProduct";

    // pars'IAPRequestE' pars'STU_Error' pars'str'[описание ошибки]
    public const string iapRequestProductDataComplete = "mg_iapReqProductComplete";


    // pars'STU_Touch'
    public const string iapAction = "mg_iapAction";

    // pars'string'[massage-id]
    public const string iapActionComplete = "mg_iapActionComplete";



    // pars'string'[massage-id]
    public const string iapIdleRestored = "mg_iapIdleRestored";




    // pars'str'[view-key]
    public const string iapBeforeCreateUIView = "mg_iapBeforeCreateUIView";

    /// <summary>
    /// Takes the same view-key parameter as the other iap view messages; it marks the case where
    /// the view is not created after iapBeforeCreateUIView.
    /// </summary>
    public const string iapCancelCreateUIView = "mg_iapCancelCreateUIView";

    // pars'str'[view-key]
    public const string iapCreateUIView = "mg_iapCreateUIView";

    // pars'str'[view-key]
    public const string iapShowUIView = "mg_iapShowUIView";

    // pars'str'[view-key]
    public const string iapCloseUIView = "mg_iapCloseUIView";

    // pars1'str'[view-key] pars2'STU_Touch'[касание-рамка] 
    public const string iapBeforeCloseUIView = "mg_iapUIViewBeforeClose";

    // pars'str'[view-key] pars2'int'
    public const string iapAfterCloseUIView = "mg_iapUIViewAfterClose";





    // pars1'IAPUICommandE' pars2'str'
    public const string iapUICommand = "mg_iapUICommand";

    // pars'IAPUICommandE'
    public const string iapUICommandCanExecute = "mg_iapUICmdCanExecute";

    // pars'string'
    public const string iapUIPurchaseComplete = "mg_iapUIPurchaseComplete";

    // pars'string'
    public const string iapUnlockProductComplete = "mg_iapUnlockProductComplete";





    // события UIVIEW [Push Notification Service]
    // ==================================

    // событие - 
    // pars1'int'[STU_Touch] pars2'int'[номер стадии]
    public const string pnsNotificationOpened = "mg_pnsNotification";






    // события UIVIEW [AdMob]
    // ==================================

    // событие - 
    // pars1'bool'[true - ссылка на рекламу] pars2'string'[полная ссылка]
    public const string adChangeStateAppLink = "mg_adChangeStateAppLink";









    // События UnityAds
    //==============================================

    /// события запроса на показ сообщения
    /// pars1'RequestResultE'[331] [layer-id:x] e.g.
    public const string adsShowUnityAds = "rennovia_adsShowUnityAds";

    /// события результата активного сообщения
    /// pars1'ShowResultE'[x] [layer-id:x] e.g.
    public const string adsShowResultUnityAds = "rennovia_adsShowResultUnityAds";
    #endregion
  }
}

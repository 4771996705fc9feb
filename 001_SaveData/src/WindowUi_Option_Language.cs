/// <summary>
/// Language selection window with one toggle per language. Each show marks the toggle for the
/// current language. While the window is shown, every toggle's change calls OnLanguageSelected,
/// which passes the newly selected language to MySystemInfo. The listeners are removed before
/// hiding.
/// </summary>
public class WindowUi_Option_Language : WindowUi
{
    public UIToggle koreanUi;
    public UIToggle englishUi;
    public UIToggle japanUi;
    public UIToggle chinaUi;


    protected override void OnWindowInit()
    {
    }

    protected override void OnWindowPrevShow()
    {
        // Only the toggle matching the current language gets startsActive set to true.
        MySystemInfo.LanguageType languageType = MySystemInfo.Instance.languageType;

        koreanUi.startsActive = (languageType == MySystemInfo.LanguageType.korean);
        englishUi.startsActive = (languageType == MySystemInfo.LanguageType.English);
        japanUi.startsActive = (languageType == MySystemInfo.LanguageType.Japan);
        chinaUi.startsActive = (languageType == MySystemInfo.LanguageType.China);
    }

    protected override void OnWindowShow()
    {
        // EventDelegate.Set replaces the toggle's onChange list, so repeated shows don't stack
        // handlers; they are attached only after the toggles are marked.
        EventDelegate.Set(koreanUi.onChange, OnLanguageSelected);
        EventDelegate.Set(englishUi.onChange, OnLanguageSelected);
        EventDelegate.Set(japanUi.onChange, OnLanguageSelected);
        EventDelegate.Set(chinaUi.onChange, OnLanguageSelected);
    }

    protected override void OnWindowPrevHide()
    {
        EventDelegate.Remove(koreanUi.onChange, OnLanguageSelected);
        EventDelegate.Remove(englishUi.onChange, OnLanguageSelected);
        EventDelegate.Remove(japanUi.onChange, OnLanguageSelected);
        EventDelegate.Remove(chinaUi.onChange, OnLanguageSelected);
    }

    protected override void OnWindowHide()
    {
    }

    protected override void OnAlphaChanged(float alpha)
    {
    }

    void ChangeLanguage(MySystemInfo.LanguageType languageType)
    {
        MySystemInfo.Instance.ChangeLanguageType(languageType);
    }

    public void OnLanguageSelected()
    {
        // A change that switches a toggle off is ignored, so only the toggle being turned on
        // changes the language.
        if (UIToggle.current.value == false)
            return;

        if (UIToggle.current == koreanUi)
        {
            ChangeLanguage(MySystemInfo.LanguageType.korean);
        }
        else if (UIToggle.current == englishUi)
        {
            ChangeLanguage(MySystemInfo.LanguageType.English);
        }
        else if (UIToggle.current == japanUi)
        {
            ChangeLanguage(MySystemInfo.LanguageType.Japan);
        }
        else if (UIToggle.current == chinaUi)
        {
            ChangeLanguage(MySystemInfo.LanguageType.China);
        }
    }
}

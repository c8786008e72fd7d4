/// <summary>
/// The x-ray's bone popup: yes or no closes it and reports the answer.
/// </summary>
public class Level5BoneController : BasePopupScene
{
    public event CallbackType.CallbackB CloseCallback;

    public void OnClickYes()
    {
        CloseWithAnswer(true);
    }

    public void OnClickNo()
    {
        CloseWithAnswer(false);
    }

    private void CloseWithAnswer(bool isYes)
    {
        // Answered once: a second tap while the popup closes reports nothing.
        CallbackType.CallbackB callback = CloseCallback;
        CloseCallback = null;

        Close();

        if (null != callback)
        {
            callback(isYes);
        }
    }
}

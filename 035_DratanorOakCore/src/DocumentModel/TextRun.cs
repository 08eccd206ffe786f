/*
 * A flow run that holds a replaceable string: the constructor or SetText stores it, and Text
 * returns it as stored.
 */
namespace Dratanor.Oak.Core.DocumentModel;

public class TextRun : FlowRun
{
    #region Fields

    private string _text;

    #endregion

    #region Interface

    #region Constructors

    /// <summary>
    /// This constructor leaves the text null until SetText is called.
    /// </summary>
    public TextRun() { }

    public TextRun(string text)
            : this()
    {
        _text = text;
    }

    #endregion

    #region Properties

    public override string Text => _text;

    #endregion

    #region Methods

    public void SetText(string text)
    {
        _text = text;
    }

    #endregion

    #endregion
}

// Stands in for EZ GUI's UIRadioBtn: a control whose tap the game hears through its delegates.
public class UIRadioBtn : AutoSpriteControlBase
{
}

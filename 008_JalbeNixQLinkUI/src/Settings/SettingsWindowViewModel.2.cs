namespace JalbeNix.QLink.UI.Settings
{
}

// Cast to int as the sprite index of UI_CMD_BTN_RENDER.icon_msp_sp; NONE hides the icon.
public enum ICON_BIG_TYPE
{
    NONE,
    CANCEL,
    COMFIRM,
    LOCK,
    UPGRADE
}

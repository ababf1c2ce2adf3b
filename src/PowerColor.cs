/*
 * The powers that a floor colour gives. The members follow Utilities.colorArray, which is indexed
 * with (int)powerColor, and the saved keys store that index too.
 */
public enum PowerColor
{
    WHITE,
    RED,
    GREEN,
    BLUE,
    CYAN,
    MAGENTA,
    YELLOW,
    BLACK
}

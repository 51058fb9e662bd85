/////////////////////////////////////////////////////////////////////////// enum : FormLayer_UGUI
// The 7 layers under "UGUI Canvas"; a higher layer is drawn above a lower one.
public enum FormLayer_UGUI
{
    BACKGROUND = 0,
    MAIN,
    MAIN2,
    MAIN3,
    MESSAGEBOX,
    SYSTEMMESSAGE,
    LOADING,
}

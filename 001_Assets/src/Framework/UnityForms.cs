namespace UnityForms
{
    public class FormsManager
    {
        public const int FORM_TYPE_MAIN = 0;
        public const int FORM_TYPE_POPUP = 1;
    }
}

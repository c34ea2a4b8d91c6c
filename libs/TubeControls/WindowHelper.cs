/*
 * Shows forms and common dialogs modally, and lets a caller replace how they are shown through the
 * two static handler properties. When a handler is set, it is called and its result returned in
 * place of ShowDialog; otherwise ShowDialog runs.
 */
using System;
using System.Windows.Forms;

namespace TubeControls
{
    public static class WindowHelper
    {
        public static Func<Form, DialogResult> ShowModalFormHandler {get;set;}
        public static Func<CommonDialog, DialogResult> ShowModalCommonDialogHandler {get;set;}

        public static DialogResult ShowModal(Form formToShow)
        {
            if (ShowModalFormHandler != null)
            {
                return ShowModalFormHandler(formToShow);
            }
            return formToShow.ShowDialog();
        }
        public static DialogResult ShowModal(this CommonDialog commonDialogToShow)
        {
            if (ShowModalCommonDialogHandler != null)
            {
                return ShowModalCommonDialogHandler(commonDialogToShow);
            }
            return commonDialogToShow.ShowDialog();
        }
    }
}

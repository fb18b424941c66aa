/*
 * A view controller for an about dialog that is shown by another controller, kept in Presentor,
 * and dismissed through that same controller when its close action fires. Before the view appears
 * it hides the window's zoom button and swallows any exception raised while doing so, for example
 * when View.Window is not yet set.
 */
using System;
using AppKit;
using Foundation;

namespace ThunderbirdWizardforMac
{
    [Register ("AboutUsDialogue")]
    public class AboutUsDialogue : NSViewController
    {
        private NSViewController _presentor;
        #region Constructors
        // Called when created from unmanaged code
        public AboutUsDialogue (IntPtr handle) : base (handle)
        {
        }
        #endregion
        #region Custom Properties
        public NSViewController Presentor
        {
            get
            {
                return this._presentor;
            }
            set
            {
                this._presentor = value;
            }
        }
        #endregion
        #region Override Methods
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            try
            {
                this.View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
            }
            catch { }
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            
        }
        #endregion
        #region Button Events
        [Action ("clostBtn:")]
        private void clostBtn(NSObject sender)
        {
            // Presentor must be assigned by the presenting code before this action runs; if it is
            // still null this line throws a NullReferenceException.
            this.Presentor.DismissViewController(this);
        }
        #endregion
        #region Outlet Cleanup
        private void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}

/*
 * Wraps a native view controller through its handle constructor. Every override only calls the
 * NSViewController implementation, so view loading and the represented object keep the base
 * behavior unchanged.
 */
using System;

using AppKit;
using Foundation;

namespace zalraRex.Mac
{
    public partial class ViewController : NSViewController
    {
        public ViewController (IntPtr handle) : base (handle)
        {

        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
        }

        public override NSObject RepresentedObject {
            get {
                return base.RepresentedObject;
            }
            set {
                base.RepresentedObject = value;
            }
        }
    }
}

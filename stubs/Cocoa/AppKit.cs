// Stand-in for Xamarin.Mac's AppKit (Cocoa, the host program: absent here).
// Only the members that the program calls, and what the start needs to play Cocoa's part:
// an alert shows itself by writing its texts to standard output.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public enum NSAlertStyle
    {
        Warning,
        Informational,
        Critical
    }

    public enum NSImageName
    {
        Caution,
        StatusAvailable
    }

    public enum NSWindowButton
    {
        CloseButton,
        MiniaturizeButton,
        ZoomButton
    }

    public class NSImage : NSObject
    {
        public static NSImage ImageNamed(NSImageName name)
        {
            // Any name gives a new empty image here, whereas Cocoa returns the named system image.
            return new NSImage();
        }
    }

    public class NSAlert : NSObject
    {
        public string MessageText { get; set; }
        public string InformativeText { get; set; }
        public NSAlertStyle AlertStyle { get; set; }
        public NSImage Icon { get; set; }

        /// <summary>
        /// Nothing is shown or waited for here: the texts go to standard output, and 1000, Cocoa's
        /// first-button return, always comes back. Cocoa instead runs a modal dialog until a button
        /// is clicked.
        /// </summary>
        public nint RunModal()
        {
            Console.Out.WriteLine(MessageText);
            if (!string.IsNullOrEmpty(InformativeText))
            {
                Console.Out.WriteLine(InformativeText);
            }
            return 1000;
        }
    }

    public class NSTextField : NSObject
    {
        public string StringValue { get; set; } = "";
    }

    public class NSButton : NSObject
    {
        public bool Hidden { get; set; }
    }

    public class NSWindow : NSObject
    {
        private readonly Dictionary<NSWindowButton, NSButton> buttons = new Dictionary<NSWindowButton, NSButton>();

        public NSButton StandardWindowButton(NSWindowButton button)
        {
            if (!buttons.TryGetValue(button, out NSButton standardButton))
            {
                standardButton = new NSButton();
                buttons[button] = standardButton;
            }
            return standardButton;
        }
    }

    public class NSView : NSObject
    {
        public NSWindow Window { get; } = new NSWindow();
    }

    public class NSViewController : NSObject
    {
        private readonly List<NSViewController> presented = new List<NSViewController>();

        public NSViewController()
        {
        }

        public NSViewController(IntPtr handle)
        {
        }

        public NSView View { get; } = new NSView();

        public NSViewController[] PresentedViewControllers
        {
            get { return presented.ToArray(); }
        }

        public virtual void ViewWillAppear()
        {
        }

        public virtual void ViewWillDisappear()
        {
        }

        public void PresentViewControllerAsSheet(NSViewController viewController)
        {
            presented.Add(viewController);
            viewController.ViewWillAppear();
        }

        public void DismissViewController(NSViewController viewController)
        {
            if (presented.Remove(viewController))
            {
                viewController.ViewWillDisappear();
            }
        }
    }
}

// Stands in for Xamarin.Android's Android.App.Activity: a screen of the app. The device starts it with
// Launch (as the OS attaches the app's context and calls OnCreate), shows its content view and delivers
// key and motion events to it.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>An activity of the app.</summary>
    public class Activity : Context
    {
        /// <summary>Initializes a new instance of the <see cref="Activity"/> class.</summary>
        public Activity()
        {
            this.Window = new Window();
        }

        /// <summary>Gets the activity's window.</summary>
        public Window Window { get; private set; }

        /// <summary>Gets the view the activity shows.</summary>
        public View ContentView { get; private set; }

        /// <summary>Gets a value indicating whether the activity has been finished.</summary>
        public bool IsFinishing { get; private set; }

        /// <summary>Starts the activity in the app's context, as the OS does: attaches the context, then calls OnCreate.</summary>
        public void Launch(Context appContext)
        {
            this.AttachBaseContext(appContext);
            this.OnCreate(null);
        }

        /// <summary>Shows a view.</summary>
        public void SetContentView(View view)
        {
            this.ContentView = view;
        }

        /// <summary>Ends the activity.</summary>
        public void Finish()
        {
            this.IsFinishing = true;
        }

        /// <summary>Called when a key is pressed.</summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        /// <summary>Called when a key is released.</summary>
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        /// <summary>Called on joystick and mouse motion.</summary>
        public virtual bool OnGenericMotionEvent(MotionEvent e)
        {
            return false;
        }

        /// <summary>Called on touches and clicks.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        /// <summary>Called when the activity starts.</summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }
    }
}

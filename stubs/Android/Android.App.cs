// Stand-in for Mono.Android's Android.App: Activity and its [Activity] attribute, Application.Context,
// and Instrumentation, the system's side that creates an activity and drives OnCreate/OnStart/OnResume.
using System;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; internal set; }
        public bool IsFinishing { get; private set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnResume() { }

        /// <summary>Starts the intent's activity; an activity marked NoHistory finishes when it leaves.</summary>
        public virtual void StartActivity(Intent intent)
        {
            new Instrumentation().StartActivitySync(intent);
            if (GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Finish();
        }

        /// <summary>The back key: by default the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void Finish() => IsFinishing = true;
    }

    public class Application : Context
    {
        /// <summary>The application's context (set when the first activity starts).</summary>
        public static Context Context { get; internal set; }
    }

    public class Instrumentation
    {
        /// <summary>The activity in front: the last one started (stand-in only; the device sends it
        /// the back key).</summary>
        public static Activity Resumed { get; private set; }

        /// <summary>Creates the intent's activity and runs OnCreate, OnStart and OnResume on the calling
        /// (main) thread, as Android does (an activity finished in OnCreate goes no further).</summary>
        public virtual Activity StartActivitySync(Intent intent)
        {
            Application.Context ??= new Application();
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            activity.OnCreate(null);
            if (activity.IsFinishing)  // finished in OnCreate (e.g. a splash that started the next one)
                return activity;
            activity.OnStart();
            activity.OnResume();
            Resumed = activity;
            return activity;
        }
    }
}

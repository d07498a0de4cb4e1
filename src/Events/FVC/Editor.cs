/*
 * Editor commands as event types that share one base class; the base derives a unique key from the
 * runtime type, so every nested command gets a distinct key without code of its own.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC
{
    /// <summary>
    /// Commands of the video editor. Each command type is its own unique key, so a sender reports
    /// a command once however often it comes.
    /// </summary>
    public abstract class Editor : IEvent, IUniqueKeyEvent
    {
        public string UniqueKey
        {
            // GetType() returns the runtime type, not Editor, so RedoCommand yields
            // "Analytics.Events.FVC.Editor+RedoCommand", with a plus sign for the nesting; moving
            // or renaming a command class changes its key.
            get { return GetType().FullName; }
        }

        /// <summary>
        /// None of the commands below except OkCommand has data of its own; the class alone tells
        /// them apart.
        /// </summary>
        public class SubtitlesPackComingSoonCommand : Editor
        {
        }

        public class RedoCommand : Editor
        {
        }

        public class FlipHorCommand : Editor
        {
        }

        public class FlipVerCommand : Editor
        {
        }

        public class UndoSelectCommand : Editor
        {
        }

        public class StepBegin : Editor
        {
        }

        public class StepEnd : Editor
        {
        }

        public class SetPlaybackPositionCommand : Editor
        {
        }

        public class Play : Editor
        {
        }

        public class OpenWindow : Editor
        {
        }

        public class CloseWindow : Editor
        {
        }

        public class CancelCommand : Editor
        {
        }

        public class DeleteIntervalCommand : Editor
        {
        }

        public class EndCutCommand : Editor
        {
        }

        public class StartCutCommand : Editor
        {
        }

        public class Pause : Editor
        {
        }

        public class SceneSearchStart : Editor
        {
        }

        public class SceneSearchStop : Editor
        {
        }

        public class RotateRightCommand : Editor
        {
        }

        public class RotateLeftCommand : Editor
        {
        }

        public class ToEndCutCommand : Editor
        {
        }

        public class ToStartCutCommand : Editor
        {
        }

        public class UndoCommand : Editor
        {
        }

        public class Mute : Editor
        {
        }

        public class Stop : Editor
        {
        }

        public class OkCommand : Editor
        {
            /// <summary>
            /// The key ignores Action, so two OkCommands with different actions share one key and
            /// count as the same event.
            /// </summary>
            public string Action { get; set; }
        }
    }
}

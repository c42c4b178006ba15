/*
 * Checks how Unity touches and the left mouse button become gestures that reach UI elements, and
 * how a touchpad turns a captured finger into axis values. xUnit builds a new TouchTests for each
 * test and disposes it afterwards. The constructor turns touch support on, and Dispose puts back
 * every static input setting a test may change. StartWithUI lays the UI out with one frame. Each
 * Touch call then runs one frame of 1/32 s with the given fingers set, and Finger turns game units
 * with y down into Unity pixels with y up. Gestures are read from a GestureLog root or from click
 * counters after the frames have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using XnaVector2 = Microsoft.Xna.Framework.Vector2;

namespace PixelEngine.Tests
{
    public class TouchTests : IDisposable
    {
        /// <summary>
        /// The time each frame advances. Speeds in the flick test follow from it: 10 units a frame
        /// is 320 units a second.
        /// </summary>
        private const float Step = 1 / 32f;
        /// <summary>
        /// Used by Finger to flip y. It matches the height of the games built at scale 1.
        /// </summary>
        private const int ScreenHeight = 180;

        public TouchTests()
        {
            PixGame.SupportsTouch = true;
        }

        public void Dispose()
        {
            // These are static settings, so a test that changes them would otherwise leak into the
            // next test.
            PixGame.SupportsTouch = false;
            PixInputManager.UseUnityMouse = false;
            PixGame.ScreenScale = 1;
        }

        /// <summary>
        /// A UI element that takes every gesture offered to it, as a game's own element would.
        /// </summary>
        private class GestureLog : UIElement
        {
            public readonly List<PixGesture> Gestures = new List<PixGesture>();

            public override bool HandleGesture(PixGesture gesture)
            {
                Gestures.Add(gesture);
                // Returning true claims the gesture, so the log sees each gesture that is routed
                // to it.
                return true;
            }
        }

        private static UnityHost StartWithUI(PixGame game, UIElement root)
        {
            UnityHost host = GameRunner.Start(game);
            game.AddGameState("Play", new UIGameState { Element = root });
            game.SetGameState("Play");
            // Lays the UI out before the first touch.
            GameRunner.Frame(host);
            return host;
        }

        /// <summary>
        /// Several fingers can be given for one frame, in the order Unity would list them.
        /// </summary>
        private static void Touch(UnityHost host, params Touch[] touches)
        {
            GameRunner.Frame(host, Step, () => Input.SetTouches(touches));
        }

        /// <summary>
        /// A finger at (x, y) in game units of a 180-high screen, given as Unity's pixels with y up.
        /// </summary>
        private static Touch Finger(int id, TouchPhase phase, float x, float y)
        {
            // For example, game point (50, 60) becomes pixel (50, 120).
            return new Touch { fingerId = id, phase = phase, position = new UnityEngine.Vector2(x, ScreenHeight - y) };
        }

        [Fact]
        public void TapReachesTheElementUnderTheFinger()
        {
            int leftClicks = 0, rightClicks = 0;
            HorizontalStack root = new HorizontalStack();
            // The stack places the two 160-wide elements side by side, so x 200 falls in the
            // second one (160..320).
            root.Children.Add(new UIElement { Width = 160, Height = 60, ClickAction = e => leftClicks++ });
            root.Children.Add(new UIElement { Width = 160, Height = 60, ClickAction = e => rightClicks++ });
            UnityHost host = StartWithUI(new PixGame2D(320, ScreenHeight), root);

            Touch(host, Finger(0, TouchPhase.Began, 200, 30));
            Touch(host, Finger(0, TouchPhase.Ended, 200, 30));

            Assert.Equal(0, leftClicks);
            Assert.Equal(1, rightClicks);
        }

        [Fact]
        public void QuickSecondTapIsADoubleTapAndALongPressIsNoTap()
        {
            GestureLog log = new GestureLog();
            UnityHost host = StartWithUI(new PixGame2D(320, ScreenHeight), log);

            Touch(host, Finger(0, TouchPhase.Began, 50, 60));
            Touch(host, Finger(0, TouchPhase.Ended, 50, 60));
            // A second tap two units from the first, on the very next frames, becomes a DoubleTap
            // at the second tap's position (52, 60).
            Touch(host, Finger(1, TouchPhase.Began, 52, 60));
            Touch(host, Finger(1, TouchPhase.Ended, 52, 60));
            Touch(host, Finger(2, TouchPhase.Began, 50, 60));
            // The press lasts ten frames, about 0.31 s. It adds no gesture, and the tap after it
            // is logged as a plain Tap.
            for (int i = 0; i < 8; i++)
                Touch(host, Finger(2, TouchPhase.Stationary, 50, 60));
            Touch(host, Finger(2, TouchPhase.Ended, 50, 60));
            Touch(host, Finger(3, TouchPhase.Began, 50, 60));
            Touch(host, Finger(3, TouchPhase.Ended, 50, 60));

            Assert.Equal(new[] { EPixGestureType.Tap, EPixGestureType.DoubleTap, EPixGestureType.Tap },
                log.Gestures.Select(g => g.GestureType));
            Assert.Equal(new XnaVector2(52, 60), log.Gestures[1].Position);
        }

        [Fact]
        public void RestingFingerHoldsOnceAfterASecondUnlessItMovedAway()
        {
            GestureLog log = new GestureLog();
            UnityHost host = StartWithUI(new PixGame2D(320, ScreenHeight), log);

            // Unity may report a resting finger as moved to where it already is.
            Touch(host, Finger(0, TouchPhase.Began, 50, 60));
            // Forty frames of 1/32 s is 1.25 s, past the one-second hold, and only one Hold is
            // logged for it.
            for (int i = 0; i < 40; i++)
                Touch(host, Finger(0, TouchPhase.Moved, 50, 60));
            Touch(host, Finger(0, TouchPhase.Ended, 50, 60));

            // Once 30 units from the start, coming back and resting is no hold.
            Touch(host, Finger(1, TouchPhase.Began, 50, 60));
            // Each move logs a Drag: first +30, then -30 back to the start.
            Touch(host, Finger(1, TouchPhase.Moved, 80, 60));
            Touch(host, Finger(1, TouchPhase.Moved, 50, 60));
            // Having moved 30 units earlier, this finger logs nothing more while it rests.
            for (int i = 0; i < 40; i++)
                Touch(host, Finger(1, TouchPhase.Stationary, 50, 60));
            Touch(host, Finger(1, TouchPhase.Ended, 50, 60));

            Assert.Equal(new[] { EPixGestureType.Hold, EPixGestureType.Drag, EPixGestureType.Drag },
                log.Gestures.Select(g => g.GestureType));
            Assert.Equal(new XnaVector2(50, 60), log.Gestures[0].Position);
        }

        [Fact]
        public void DragGivesEachFramesMoveAndAFarReleaseFlicksAtTheFingersSpeed()
        {
            GestureLog log = new GestureLog();
            UnityHost host = StartWithUI(new PixGame2D(320, ScreenHeight), log);

            // Ten units a frame of 1/32 s is 320 units a second.
            Touch(host, Finger(0, TouchPhase.Began, 10, 50));
            for (int x = 20; x <= 50; x += 10)
                Touch(host, Finger(0, TouchPhase.Moved, x, 50));
            Touch(host, Finger(0, TouchPhase.Ended, 50, 50));
            // Released on the frame after the press, it still has a speed: 50 units in 1/32 s.
            Touch(host, Finger(1, TouchPhase.Began, 10, 100));
            Touch(host, Finger(1, TouchPhase.Ended, 60, 100));
            // Released with no time gone by, it has no speed to measure.
            Touch(host, Finger(2, TouchPhase.Began, 10, 150));
            // A frame of zero elapsed time, so press and release happen at the same moment.
            GameRunner.Frame(host, 0, () => Input.SetTouches(Finger(2, TouchPhase.Ended, 60, 150)));

            // Finger 0 makes four Drags and then a Flick on release. Fingers 1 and 2 each make
            // only a Flick.
            Assert.Equal(Enumerable.Repeat(EPixGestureType.Drag, 4).Concat(Enumerable.Repeat(EPixGestureType.Flick, 3)),
                log.Gestures.Select(g => g.GestureType));
            Assert.All(log.Gestures.Take(4), g => Assert.Equal(new XnaVector2(10, 0), g.Delta));
            Assert.Equal(new XnaVector2(30, 50), log.Gestures[1].Position);
            // A flick's Position is where the finger went down, and its Delta is a speed in units
            // a second rather than a move.
            Assert.Equal(new XnaVector2(10, 50), log.Gestures[4].Position);
            Assert.Equal(new XnaVector2(320, 0), log.Gestures[4].Delta);
            // 50 units in one frame of 1/32 s is 1600 units a second.
            Assert.Equal(new XnaVector2(1600, 0), log.Gestures[5].Delta);
            Assert.Equal(XnaVector2.Zero, log.Gestures[6].Delta);
        }

        [Fact]
        public void TwoFingersMovingTogetherDragAndMovingApartPinch()
        {
            GestureLog log = new GestureLog();
            UnityHost host = StartWithUI(new PixGame2D(320, ScreenHeight), log);

            // Unity lists the second finger first; the gestures still order the fingers by ID.
            Touch(host, Finger(1, TouchPhase.Began, 200, 50), Finger(0, TouchPhase.Began, 100, 50));
            // Both fingers move by (+10, +10), which is moving together, so this frame gives a
            // TwoFingerDrag.
            Touch(host, Finger(1, TouchPhase.Moved, 210, 60), Finger(0, TouchPhase.Moved, 110, 60));
            // Finger 0 moves -20 and finger 1 moves +20, which is moving apart, so this frame
            // gives a Pinch.
            Touch(host, Finger(1, TouchPhase.Moved, 230, 60), Finger(0, TouchPhase.Moved, 90, 60));
            // One finger still: neither gesture.
            Touch(host, Finger(1, TouchPhase.Moved, 240, 60), Finger(0, TouchPhase.Stationary, 90, 60));
            // The single-finger gestures stay off for touches that were part of two.
            Touch(host, Finger(0, TouchPhase.Ended, 90, 60));

            Assert.Equal(new[] { EPixGestureType.TwoFingerDrag, EPixGestureType.Pinch }, log.Gestures.Select(g => g.GestureType));
            PixGesture drag = log.Gestures[0];
            // Finger 0 comes first in the gesture even though Unity listed finger 1 first.
            Assert.Equal((0, 1), (drag.TouchID, drag.TouchID2));
            Assert.Equal((new XnaVector2(110, 60), new XnaVector2(210, 60)), (drag.Position, drag.Position2));
            Assert.Equal((new XnaVector2(10, 10), new XnaVector2(10, 10)), (drag.Delta, drag.Delta2));
            Assert.Equal((new XnaVector2(-20, 0), new XnaVector2(20, 0)), (log.Gestures[1].Delta, log.Gestures[1].Delta2));
        }

        [Fact]
        public void LeftMouseButtonTouchesInGameUnits()
        {
            PixInputManager.UseUnityMouse = true;
            GestureLog log = new GestureLog();
            PixGame2D game = new PixGame2D(640, 2 * ScreenHeight);
            // At scale 2, the 640×360-pixel screen is 320×180 game units, so pixel y 300 (with y
            // up) is game y (360-300)/2 = 30.
            game.SetScreenScale(2);
            UnityHost host = StartWithUI(game, log);

            // Pixels (200, 300), y up, at scale 2 are game units (100, 30).
            Action<float, Action> mouse = (x, button) => GameRunner.Frame(host, Step, () =>
            {
                Input.mousePosition = new UnityEngine.Vector3(x, 300, 0);
                if (button != null)
                    button();
            });
            // A press and a release on the next frame give a Tap at (100, 30).
            mouse(200, () => Input.PressMouseButton(0));
            mouse(200, () => Input.ReleaseMouseButton(0));
            // Ten idle frames pass before the next press, and it is logged as a Drag, not a second
            // tap.
            for (int i = 0; i < 10; i++)
                mouse(200, null);
            mouse(200, () => Input.PressMouseButton(0));
            mouse(200, null);
            // Moving 10 pixels while pressed is 5 game units at scale 2, given as the Drag's
            // delta.
            mouse(210, null);

            Assert.Equal(new[] { EPixGestureType.Tap, EPixGestureType.Drag }, log.Gestures.Select(g => g.GestureType));
            Assert.Equal(new XnaVector2(100, 30), log.Gestures[0].Position);
            Assert.Equal(new XnaVector2(5, 0), log.Gestures[1].Delta);
        }

        [Fact]
        public void TouchpadFollowsItsCapturedFingerIntoItsAxes()
        {
            // The pad is the stack's first child, so it covers game units 0..40 on both axes.
            JoyTouchpad pad = new JoyTouchpad { Width = 40, Height = 40 };
            HorizontalStack root = new HorizontalStack();
            root.Children.Add(pad);
            UnityHost host = StartWithUI(new PixGame2D(320, ScreenHeight), root);
            PixInputManager input = PixGame.InputManager;
            input.AddAxis("MoveLeftRight", new JoyTouchpadAxis(pad, EJoyToucpadAxisType.X, false));
            // The Y axis is given true where the X axis is given false, and its value comes out
            // with the sign reversed: -0.25 reads as 0.25.
            input.AddAxis("MoveUpDown", new JoyTouchpadAxis(pad, EJoyToucpadAxisType.Y, true));

            // The centre is (20, 20) and half the size 20: (+10, -5) off centre is (0.5, -0.25).
            Touch(host, Finger(0, TouchPhase.Began, 30, 15));
            // The axes are read straight after the frame, so they reflect the touch that frame
            // set.
            Assert.Equal((0.5f, 0.25f), (input.GetAxis("MoveLeftRight"), input.GetAxis("MoveUpDown")));
            // Off the pad the captured finger still steers it, clamped to the edge.
            Touch(host, Finger(0, TouchPhase.Moved, 100, 20));
            // Finger 0 is now 80 units right of the centre, which clamps to 1. It is level with
            // the centre, which gives 0.
            Assert.Equal((1f, 0f), (input.GetAxis("MoveLeftRight"), input.GetAxis("MoveUpDown")));
            Touch(host, Finger(0, TouchPhase.Ended, 100, 20));
            // Ending the captured finger drops the axis back to 0.
            Assert.Equal(0f, input.GetAxis("MoveLeftRight"));
            // Released, a touch beside the pad no longer reaches it.
            Touch(host, Finger(1, TouchPhase.Began, 100, 20));
            Assert.Equal(0f, input.GetAxis("MoveLeftRight"));
        }
    }
}

using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using SVGImporter.LibTessDotNet;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Test action: logs its calls; may fire an event on enter and finish on enter or after some updates.
    class FsmTestStep : FsmStateAction
    {
        public List<string> log;
        public string name;
        public string eventOnEnter;
        public int finishAfterUpdates = -1;
        public int updates;

        public override void OnEnter()
        {
            log.Add(name + ".enter");
            if (eventOnEnter != null)
            {
                Fsm.Event(eventOnEnter);
            }
            if (finishAfterUpdates == 0)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            ++updates;
            if (updates == finishAfterUpdates)
            {
                Finish();
            }
        }

        public override void OnExit()
        {
            log.Add(name + ".exit");
        }
    }

    public class PlayMakerTests
    {
        [Fact]
        public void EventInOnEnterLeavesAtOnceAndSkipsTheRemainingActions()
        {
            List<string> log = new List<string>();
            Fsm fsm = new Fsm();
            fsm.AddState("A", new FsmTestStep { log = log, name = "a1", eventOnEnter = "go" }, new FsmTestStep { log = log, name = "a2" })
                .AddTransition("go", "B");
            fsm.AddState("B", new FsmTestStep { log = log, name = "b1" });

            fsm.Start();

            Assert.Equal(new[] { "a1.enter", "a1.exit", "b1.enter" }, log);
            Assert.Equal("B", fsm.ActiveStateName);
            Assert.Equal("A", fsm.PreviousActiveState.Name);
            Assert.Equal("go", fsm.LastTransition.EventName);
        }

        [Fact]
        public void FinishedIsSentWhenAllActionsFinishAndFinishedActionsGetNoUpdate()
        {
            List<string> log = new List<string>();
            FsmTestStep atOnce = new FsmTestStep { log = log, name = "a1", finishAfterUpdates = 0 };
            FsmTestStep later = new FsmTestStep { log = log, name = "a2", finishAfterUpdates = 2 };
            Fsm fsm = new Fsm();
            fsm.AddState("A", atOnce, later).AddTransition("FINISHED", "B");
            fsm.AddState("B", new FsmTestStep { log = log, name = "b1" });

            fsm.Start();
            fsm.Update();
            Assert.Equal("A", fsm.ActiveStateName);
            fsm.Update();

            Assert.Equal("B", fsm.ActiveStateName);
            Assert.Equal(0, atOnce.updates);
            Assert.Equal(new[] { "a1.enter", "a2.enter", "a1.exit", "a2.exit", "b1.enter" }, log);
        }

        [Fact]
        public void EventsByNameFollowStateAndGlobalTransitionsOnly()
        {
            List<string> log = new List<string>();
            FsmTestStep waiting = new FsmTestStep { log = log, name = "idle", finishAfterUpdates = 0 };
            Fsm fsm = new Fsm();
            fsm.AddState("Idle", waiting).AddTransition("Continue", "Module");
            fsm.AddState("Module", new FsmTestStep { log = log, name = "m" });
            fsm.AddGlobalTransition("Begin Module", "Idle");
            fsm.Start();

            fsm.Event("Unknown");
            Assert.Equal("Idle", fsm.ActiveStateName);
            // a finished action still sends events (e.g. from a listener it keeps)
            waiting.Fsm.Event(FsmEvent.GetFsmEvent("Continue"));
            Assert.Equal("Module", fsm.ActiveStateName);
            fsm.Event("Continue");
            Assert.Equal("Module", fsm.ActiveStateName);
            fsm.Event("Begin Module");
            Assert.Equal("Idle", fsm.ActiveStateName);
            Assert.Same(FsmEvent.GetFsmEvent("Begin Module"), fsm.LastTransition.FsmEvent);
        }

        [Fact]
        public void TessellatesAConcavePolygonKeepingItsArea()
        {
            // an arrow-head (concave at (2,1)), counter-clockwise
            float[,] points = { { 0, 0 }, { 2, 1 }, { 4, 0 }, { 2, 4 } };
            ContourVertex[] contour = new ContourVertex[4];
            for (int i = 0; i < 4; ++i)
            {
                contour[i].Position = new Vec3 { X = points[i, 0], Y = points[i, 1], Z = 0 };
                contour[i].Data = i;
            }
            Tess tess = new Tess();
            tess.AddContour(contour);
            tess.Tessellate(WindingRule.Positive, ElementType.ConnectedPolygons, 3);

            Assert.Equal(4, tess.Vertices.Length);
            Assert.Equal(2, tess.ElementCount);
            double area = 0;
            int boundaryEdges = 0;
            for (int e = 0; e < tess.ElementCount * 6; e += 6)
            {
                Vec3 a = tess.Vertices[tess.Elements[e]].Position;
                Vec3 b = tess.Vertices[tess.Elements[e + 1]].Position;
                Vec3 c = tess.Vertices[tess.Elements[e + 2]].Position;
                double cross = (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
                Assert.True(cross > 0); // same orientation as the contour
                area += Math.Abs(cross) / 2;
                for (int k = 3; k < 6; ++k)
                {
                    boundaryEdges += tess.Elements[e + k] < 0 ? 1 : 0;
                }
            }
            Assert.Equal(6.0, area, 5); // shoelace area of the arrow-head
            Assert.Equal(4, boundaryEdges);
            Assert.Equal(2, (int)tess.Vertices[2].Data);
        }
    }

    [Collection("Engine")]
    public class PlayMakerFsmComponentTests
    {
        [Fact]
        public void ComponentStartsItsFsmAndUpdatesItEveryFrame()
        {
            PlayerLoop.Reset();
            GameObject go = new GameObject("Ftue");
            PlayMakerFSM component = go.AddComponent<PlayMakerFSM>();
            FsmTestStep wait = new FsmTestStep { log = new List<string>(), name = "wait", finishAfterUpdates = 2 };
            component.Fsm.AddState("Wait", wait).AddTransition("FINISHED", "Done");
            component.Fsm.AddState("Done");

            PlayerLoop.RunFrame();
            Assert.Equal("Wait", component.Fsm.ActiveStateName);
            Assert.Same(go, wait.Fsm.GameObject);
            PlayerLoop.RunFrame();

            Assert.Equal("Done", component.Fsm.ActiveStateName);
            PlayerLoop.Reset();
        }
    }
}

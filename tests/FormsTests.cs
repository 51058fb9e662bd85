/*
 * The tests check loading, showing, closing, blocking, load overrides, bulk closes and top-form
 * order on the real forms manager singleton. The constructor clears the manager, player loop,
 * start scene and the two static tables before each test. It also registers CreateForm as the
 * "CreateForm_UGUI" handler, so the manager's loads build TestForms here. A test can fill the
 * tables before loading to choose a form's layer or show-hide behaviour.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameMessage;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    // FormsManager_UGUI's jobs, through the real manager, with plain forms from tests/Views.
    [Collection("Engine")]
    public class FormsTests
    {
        /// <summary>
        /// InitializeComponent builds the panel from m_view and m_layer, so CreateForm must set
        /// both before the manager initializes the form.
        /// </summary>
        class TestForm : Form_UGUI
        {
            public string m_view;
            public FormLayer_UGUI m_layer;

            public override void InitializeComponent()
            {
                InstantiatePanel(m_view, m_layer);
            }
        }

        /// <summary>
        /// The table is static because the static CreateForm reads it. The constructor clears it so
        /// one test's layer choices do not carry into the next.
        /// </summary>
        static readonly Dictionary<G_ID_UGUI, FormLayer_UGUI> s_layers = new Dictionary<G_ID_UGUI, FormLayer_UGUI>();
        /// <summary>
        /// Ids in this set get ShowHide, which makes Close hide the panel instead of destroying it.
        /// </summary>
        static readonly HashSet<G_ID_UGUI> s_showHide = new HashSet<G_ID_UGUI>();

        static FormsManager_UGUI Forms
        {
            get { return NrTSingleton<FormsManager_UGUI>.Instance; }
        }

        public FormsTests()
        {
            string views = Path.Combine(AppContext.BaseDirectory, "Views");
            // Folders is shared by every test, so the Contains check stops the folder from being
            // added again for each new test instance.
            if (!ResourceFiles.Folders.Contains(views))
            {
                ResourceFiles.Folders.Add(views);
            }
            // Deleting all forms and unblocking every id gives each test an empty manager before
            // the scene is rebuilt.
            Forms.DeleteAll();
            Forms.ClearBlockedForms();
            PlayerLoop.Reset();
            PlayerConsole.BuildStartScene();
            s_layers.Clear();
            s_showHide.Clear();
            MsgHandler.Register("IsNPCTalkState", new Func<bool>(() => false));
            MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(CreateForm));
        }

        static Form_UGUI CreateForm(G_ID_UGUI id)
        {
            TestForm form = new TestForm();
            // Only MSGBOX_DLG gets the popup view, whose out animation delays closing. Every other
            // id gets the plain view.
            form.m_view = id == G_ID_UGUI.MSGBOX_DLG ? "TestForms/POPUP_DLG" : "TestForms/PLAIN_DLG";
            // An id missing from s_layers falls back to MAIN. In the IsOnTop test, MSGBOX_DLG is
            // mapped to MESSAGEBOX instead.
            form.m_layer = s_layers.ContainsKey(id) ? s_layers[id] : FormLayer_UGUI.MAIN;
            form.ShowHide = s_showHide.Contains(id);
            return form;
        }

        [Fact]
        public void LoadForm_PutsThePanelUnderItsLayer_OnceAndFiresLoadedEvents()
        {
            int loaded = 0, anyLoaded = 0;
            UnityEngine.Events.UnityAction onMail = () => loaded++;
            UnityEngine.Events.UnityAction onAny = () => anyLoaded++;
            Forms.AddFormLoadedEventListener(G_ID_UGUI.MAIL_DLG, onMail);
            // The NONE listener counts loads of any form. Both counters end at 1 because the
            // second LoadForm returns the form already loaded and fires nothing.
            Forms.AddFormLoadedEventListener(G_ID_UGUI.NONE, onAny);

            Form_UGUI form = Forms.LoadForm(G_ID_UGUI.MAIL_DLG);

            Assert.Same(form, Forms.LoadForm(G_ID_UGUI.MAIL_DLG));
            Assert.Equal("MAIN", form.Panel.transform.parent.name);
            Assert.Equal(PlayerConsole.CanvasName, form.Panel.transform.parent.parent.name);
            Assert.Equal(1, loaded);
            Assert.Equal(1, anyLoaded);
            Assert.True(Forms.IsShow(G_ID_UGUI.MAIL_DLG));
            Forms.Hide(G_ID_UGUI.MAIL_DLG);
            Assert.False(Forms.IsShow(G_ID_UGUI.MAIL_DLG));
            Forms.Show(G_ID_UGUI.MAIL_DLG);
            Assert.True(Forms.IsShow(G_ID_UGUI.MAIL_DLG));
            Forms.RemoveFormLoadedEventListener(G_ID_UGUI.MAIL_DLG, onMail);
            Forms.RemoveFormLoadedEventListener(G_ID_UGUI.NONE, onAny);
        }

        [Fact]
        public void Close_DestroysThePanelAndFiresClosed_ButAShowHideFormIsOnlyHidden()
        {
            s_showHide.Add(G_ID_UGUI.CHAT_DLG);
            int closed = 0;
            UnityEngine.Events.UnityAction onClosed = () => closed++;
            Forms.AddFormClosedEventListener(G_ID_UGUI.MAIL_DLG, onClosed);
            Form_UGUI mail = Forms.LoadForm(G_ID_UGUI.MAIL_DLG);
            Form_UGUI chat = Forms.LoadForm(G_ID_UGUI.CHAT_DLG);

            mail.Close();
            chat.Close();
            // A frame runs before the checks, since the closed panel shows as gone only after it.
            PlayerLoop.RunFrame();

            Assert.Null(Forms.GetForm(G_ID_UGUI.MAIL_DLG));
            // This uses == rather than Assert.Null because Unity's overloaded equality is what
            // reports a destroyed object as null.
            Assert.True(mail.Panel == null);
            Assert.Equal(1, closed);
            Forms.RemoveFormClosedEventListener(G_ID_UGUI.MAIL_DLG, onClosed);
            Assert.Same(chat, Forms.GetForm(G_ID_UGUI.CHAT_DLG));
            Assert.False(chat.Panel.activeSelf);
        }

        [Fact]
        public void Close_WithThePopupOutAnimation_ClosesWhenTheAnimationEnds()
        {
            Form_UGUI box = Forms.LoadForm(G_ID_UGUI.MSGBOX_DLG);

            box.Close();
            // Close only starts the popup's out animation. The form stays registered until Update
            // advances it and a frame runs.
            Assert.Same(box, Forms.GetForm(G_ID_UGUI.MSGBOX_DLG));
            Forms.Update();
            PlayerLoop.RunFrame();

            Assert.Null(Forms.GetForm(G_ID_UGUI.MSGBOX_DLG));
            Assert.True(box.Panel == null);
        }

        [Fact]
        public void BlockedForms_DoNotLoad_AndALoadOverrideIsUsedOnce()
        {
            Forms.AddBlockedForm(G_ID_UGUI.SHOP_MAIN_DLG);
            Assert.Null(Forms.LoadForm(G_ID_UGUI.SHOP_MAIN_DLG));
            Forms.RemoveBlockedForm(G_ID_UGUI.SHOP_MAIN_DLG);
            Assert.NotNull(Forms.LoadForm(G_ID_UGUI.SHOP_MAIN_DLG));

            Forms.AddFormLoadOverride(G_ID_UGUI.MAIL_DLG, G_ID_UGUI.CHAT_DLG);
            // The override is used once: the first load yields a form whose Original_ID is
            // CHAT_DLG, and the second is a plain MAIL_DLG.
            Form_UGUI first = Forms.LoadForm(G_ID_UGUI.MAIL_DLG);
            Form_UGUI second = Forms.LoadForm(G_ID_UGUI.MAIL_DLG);

            Assert.Equal(G_ID_UGUI.CHAT_DLG, first.Original_ID);
            Assert.Equal(G_ID_UGUI.MAIL_DLG, second.Original_ID);
        }

        [Fact]
        public void CloseAllExcept_KeepsTheLoadingPages_AndCloseAllAfter_KeepsEarlierAndIgnoredForms()
        {
            Forms.LoadForm(G_ID_UGUI.DLG_LOADINGPAGE);
            Forms.LoadForm(G_ID_UGUI.DLG_INITIALIZING_PAGE);
            Forms.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
            // Both loading pages survive, although only one is named. MAIN_HUD_DLG is closed.
            Forms.CloseAllExcept(G_ID_UGUI.DLG_LOADINGPAGE);
            Assert.NotNull(Forms.GetForm(G_ID_UGUI.DLG_LOADINGPAGE));
            Assert.NotNull(Forms.GetForm(G_ID_UGUI.DLG_INITIALIZING_PAGE));
            Assert.Null(Forms.GetForm(G_ID_UGUI.MAIN_HUD_DLG));

            Forms.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
            Forms.LoadForm(G_ID_UGUI.MAIL_DLG);
            Forms.LoadForm(G_ID_UGUI.CHAT_DLG);
            Forms.LoadForm(G_ID_UGUI.FRIEND_DLG);
            // The forms opened after MAIN_HUD_DLG close unless listed. MAIL_DLG and FRIEND_DLG go,
            // while CHAT_DLG is listed and stays.
            Forms.CloseAllAfter(G_ID_UGUI.MAIN_HUD_DLG, new G_ID_UGUI[] { G_ID_UGUI.CHAT_DLG });
            Assert.NotNull(Forms.GetForm(G_ID_UGUI.MAIN_HUD_DLG));
            Assert.Null(Forms.GetForm(G_ID_UGUI.MAIL_DLG));
            Assert.NotNull(Forms.GetForm(G_ID_UGUI.CHAT_DLG));
            Assert.Null(Forms.GetForm(G_ID_UGUI.FRIEND_DLG));

            Forms.CloseAll();
            Assert.Null(Forms.GetForm(G_ID_UGUI.DLG_LOADINGPAGE));
            Assert.Null(Forms.GetForm(G_ID_UGUI.CHAT_DLG));
        }

        [Fact]
        public void IsOnTop_GoesByLayerThenByOpeningOrder()
        {
            s_layers[G_ID_UGUI.MSGBOX_DLG] = FormLayer_UGUI.MESSAGEBOX;
            Forms.LoadForm(G_ID_UGUI.MSGBOX_DLG);
            Forms.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
            Forms.LoadForm(G_ID_UGUI.MAIL_DLG);

            Assert.True(Forms.IsOnTop(G_ID_UGUI.MSGBOX_DLG));
            Assert.False(Forms.IsOnTop(G_ID_UGUI.MAIL_DLG));
            // With true, MAIL_DLG counts as on top despite the message box in the higher layer.
            // MAIN_HUD_DLG, opened earlier in MAIN, does not.
            Assert.True(Forms.IsOnTop(G_ID_UGUI.MAIL_DLG, true));
            Assert.False(Forms.IsOnTop(G_ID_UGUI.MAIN_HUD_DLG, true));
            Forms.Hide(G_ID_UGUI.MSGBOX_DLG);
            Assert.True(Forms.IsOnTop(G_ID_UGUI.MAIL_DLG));
            // The MESSAGEBOX layer object comes after MAIN among its siblings, which puts its
            // forms above MAIN's.
            Assert.True(Forms.GetLayerObj(FormLayer_UGUI.MAIN).transform.GetSiblingIndex()
                < Forms.GetLayerObj(FormLayer_UGUI.MESSAGEBOX).transform.GetSiblingIndex());
        }
    }
}

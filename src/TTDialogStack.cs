/*
 * Shows dialogs one at a time, in the order they are added. Each added dialog is queued and shown
 * at once only if it heads the queue. Dismissing a dialog dequeues the head and shows the next
 * one.
 */
using System;
using System.Collections.Generic;

using Android.App;

namespace VelreVo
{
    public class TTDialogStack
    {
        private Queue<Dialog> _dialogs;

        public TTDialogStack()
        {
            _dialogs = new Queue<Dialog>();
        }

        public void AddDialog(Dialog _dlg)
        {
            _dlg.DismissEvent += (sender, e) =>
            {
                // Once the queue is empty after the dequeue, Peek throws
                // InvalidOperationException, which is ignored here.
                try
                {
                    _dialogs.Dequeue();
                    _dialogs.Peek().Show();
                }
                catch (InvalidOperationException)
                {
                }
            };

            _dialogs.Enqueue(_dlg);

            if (_dialogs.Peek() == _dlg)
            {
                _dlg.Show();
            }
        }
    }
}

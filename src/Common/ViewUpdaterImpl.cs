/*
 * Collects the results of asynchronous calls into nested batches and waits for them on request.
 * BeginUpdate pushes a new list and makes it current, AddAsyncResult appends to that list,
 * EndUpdate calls EndInvoke on the target control for each collected result and then pops, and
 * CancelUpdate pops without waiting. All three share one lock, so results added from other threads
 * land in whichever batch is current.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalnoVan.Common
{
    public class ViewUpdaterImpl : IViewUpdater
    {
        private readonly Stack<List<IAsyncResult>> stackOfActionLists = new Stack<List<IAsyncResult>>();
        private List<IAsyncResult> currentActionList = new List<IAsyncResult>();

        private readonly object asyncResultsLocker = new object();

        private readonly Control targetControl;

        public ViewUpdaterImpl(Control targetControl)
        {
            this.targetControl = targetControl;
        }

        public void AddAsyncResult(IAsyncResult asyncResult)
        {
            lock (asyncResultsLocker)
            {
                currentActionList.Add(asyncResult);
            }
        }

        /// <summary>
        /// Discards the innermost batch and makes the enclosing one current; without a matching
        /// BeginUpdate the stack is empty and Pop throws InvalidOperationException.
        /// </summary>
        private void StepBack()
        {
            stackOfActionLists.Pop();
            if (stackOfActionLists.Count > 0)
            {
                currentActionList = stackOfActionLists.Peek();
            }
        }

        public void BeginUpdate()
        {
            lock (asyncResultsLocker)
            {
                currentActionList = new List<IAsyncResult>();
                stackOfActionLists.Push(currentActionList);
            }
        }

        public void EndUpdate()
        {
            lock (asyncResultsLocker)
            {
                foreach (var asyncResult in currentActionList)
                {
                    // EndInvoke blocks until that queued call has finished running on the
                    // control's thread.
                    targetControl.EndInvoke(asyncResult);
                }

                StepBack();
            }
        }

        public void CancelUpdate()
        {
            lock (asyncResultsLocker)
            {
                StepBack();
            }
        }
    }
}

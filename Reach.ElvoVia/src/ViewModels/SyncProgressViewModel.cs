/*
 * Holds bindable sync progress: a percentage, the current item id and a status text, updated
 * through UpdateProgress, SetText and Reset.
 */
using System;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Sync;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.ViewModels
{
    public class SyncProgressViewModel : MvxViewModel
    {        
        #region // INotifyPropertyChanged Support  

        private double _Progress;
        public double Progress
        {
            get { return _Progress; }
            // Each setter raises PropertyChanged only when the value actually changes, so repeated
            // identical updates don't notify bindings.
            protected set { bool changed = _Progress != value; _Progress = value; if (changed) RaisePropertyChanged(() => Progress); }

        }

        private int _CurrentItemId;
        public int CurrentItemId
        {
            get { return _CurrentItemId; }
            protected set { bool changed = _CurrentItemId != value; _CurrentItemId = value; if (changed) RaisePropertyChanged(() => CurrentItemId); }
        }

        private string _ProgressText;
        public string ProgressText
        {
            get { return _ProgressText; }
            protected set { bool changed = _ProgressText != value; _ProgressText = value; if (changed) RaisePropertyChanged(() => ProgressText); }
        }

        #endregion // INotifyPropertyChanged Support
					             
        public void UpdateProgress(int currentCount, int totalCount, int itemId, string completeText, string inProgressFormatString)
        {
            CurrentItemId = itemId;
            // A zero total counts as complete rather than dividing by zero.
            if (totalCount == 0)
            {
                Progress = 100;
                ProgressText = completeText;
            }
            else
            {                
                // Casting before dividing keeps the fraction, so 3 of 12 gives 25. The format
                // string receives the current count, total and item id as {0}, {1} and {2}.
                Progress = (double)currentCount / totalCount * 100.0;
                ProgressText = string.Format(inProgressFormatString, currentCount, totalCount, itemId);
            }
        }

        public void SetText(string text)
        {
            // Here {0} is the progress percentage and {1} the current item id.
            ProgressText = string.Format(text, this.Progress, this.CurrentItemId);
        }

        public void Reset()
        {
            // CurrentItemId keeps its last value.
            Progress = 100;
            ProgressText = string.Empty;
        }
    }
}

/*
 * Shows one WMI request as an expandable group that starts collapsed and holds two children: a
 * status gauge and an error line. The constructor stores the request, and SetupSubItems sizes the
 * gauge from the thresholds and adds both children. It then calls UpdateQuery, which later calls
 * also reuse. UpdateQuery hands off to ShowResults or ShowError, which switch which child is
 * visible and set statuses. The base class rolls those statuses up into the group icon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WmiMonitor.Properties;

namespace WmiMonitor.UIControls
{
	/// <summary>
	/// This class holds the high level display for each wmi request. Specifically, it displays the 
	/// query status OK, Warning, Critical or Unknown. If OK, Warning or Critical, it displays the
	/// value returned from the query as well. If the query status is Unknown, it displays the error
	/// message that occurred during the WMI Query.
	/// </summary>
	public class QueryDisplayItem : BaseExpandableItem
    {
        /// <summary>
        /// The threshold properties read _wmiRequest, so it must be set before SetupSubItems runs.
        /// </summary>
        protected WmiRequest _wmiRequest = null;
        protected StatusItem _statusItem = null;
        protected ErrorItem _errorItem = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Public constructor
        /// </summary>
        public QueryDisplayItem(WmiRequest request) 
		{
			InitializeComponent();

            _wmiRequest = request;
            // The base starts expanded, so this collapses the group. It runs before the handler
            // below is attached, so this first ExpandedChanged does not call RefreshControl.
            this.Expanded = false;

            this.ExpandedChanged +=new EventHandler(QueryDisplayItem_ExpandedChanged);
            this.VisibleChanged += new EventHandler(QueryDisplayItem_VisibleChanged);

            Title = request.Name;

            SetupSubItems(request);
		}

        /// <summary>
        /// Returns 0 when there is no request or no threshold, so the gauge maths below never reads
        /// a null threshold.
        /// </summary>
        public double WarnThreshold
        {
            get
            {
                if (_wmiRequest == null || _wmiRequest.Threshold == null)
                    return 0;

                return _wmiRequest.Threshold.WarnLevel;
            }
        }
        public double CriticalThreshold
        {
            get
            {
                if (_wmiRequest == null || _wmiRequest.Threshold == null)
                    return 0;

                return _wmiRequest.Threshold.CriticalLevel;
            }
        }

		private void SetupSubItems(WmiRequest request)
		{
			_statusItem = new StatusItem();
			_errorItem = new ErrorItem();

			_statusItem.Label = "Stat Value:";
			_statusItem.Description = "Querying...";

            // The gauge maximum gets headroom above the limit that matters. For Less or
            // LessOrEqual it is ten times the warning level, falling back to critical: a warning
            // level of 5 gives 50. Otherwise it is 1.1 times the critical level, falling back to
            // warning: critical 90 gives 99. It is 0 when no threshold is set.
            if (request.Threshold == null || request.Threshold.HasNoThresholds)
            {
                _statusItem.MaximumStat = 0;
            }
            else if (request.Threshold.ThresholdOperator == ThresholdOperator.LessOrEqual ||
                request.Threshold.ThresholdOperator == ThresholdOperator.Less)
            {
                //special case
                if (request.Threshold.HasWarningThreshold)
                {
                    _statusItem.MaximumStat = Convert.ToInt32(WarnThreshold * 10);
                }
                else if (request.Threshold.HasCriticalThreshold)
                {
                    _statusItem.MaximumStat = Convert.ToInt32(CriticalThreshold * 10);
                }
                else
                {
                    _statusItem.MaximumStat = 0;
                }
            }
            else
            {
                if (request.Threshold.HasCriticalThreshold)
                {
                    _statusItem.MaximumStat = Convert.ToInt32(CriticalThreshold * 1.1);
                }
                else if (request.Threshold.HasWarningThreshold)
                {
                    _statusItem.MaximumStat = Convert.ToInt32(WarnThreshold * 1.1);
                }
                else
                {
                    _statusItem.MaximumStat = 0;
                }
            }

			// Children are stacked in the order they were added, so the status row sits above the
			// error row.
			Add(_statusItem);
			Add(_errorItem);

			this.UpdateQuery(request);
		}

        /// <summary>
        /// The values of some object in a WMI query has changed; change those values to reflect this.
        /// </summary>
        /// <param name="request"></param>
		public void UpdateQuery(WmiRequest request)
		{
            // VisibleChanged fires only if the item was hidden, and that handler then refreshes
            // it.
            this.Visible = true;

			if(request.QueryResponseSucceeded)
				ShowResults(request);
			else
				ShowError(request);

			RefreshControl();
		}

        /// <summary>
        /// Displays a generic error on malformed WMI query
        /// </summary>
		private void ShowError(WmiRequest request)
		{
			Title = string.Format("{0}: {1}", request.Name, "Query Failed" );

            // Only the exact no-result message with a NaN value counts as Unknown. Every other
            // failure marks the group Critical.
            if (double.IsNaN(request.Value) && request.ErrorMessage == "No result available for this WMI counter.")
            {
                this.Status = StatusType.Unknown;
            }
            else
            {
                this.Status = StatusType.Critical;
            }

			// The base layout skips hidden children, so hiding the status row and showing the
			// error row changes the group's height.
			_statusItem.Visible = false;

			_errorItem.Visible = true;
			_errorItem.Description = request.ErrorMessage;

			RefreshControl();
		}

        /// <summary>
        /// Displays the results to the user on a successfull query through WMI.
        /// </summary>
		private void ShowResults(WmiRequest request)
		{
			_errorItem.Visible = false;
			_statusItem.Visible = true;

            this.Title = request.Name;

            if (request.Threshold == null)
            {
                _statusItem.Status = StatusType.OK;
            }
            else
            {
                if (request.Threshold.HasNoThresholds)
                {
                    _statusItem.Status = StatusType.OK;
                }
                else
                {
                    // A threshold result other than Available, Critical or Warning is shown as OK.
                    WmiMonitor.Status status = request.Threshold.CalculateStatus(request.Value);

                    if (status == WmiMonitor.Status.Available)
                    {
                        _statusItem.Status = StatusType.OK;
                    }
                    else if (status == WmiMonitor.Status.Critical)
                    {
                        _statusItem.Status = StatusType.Critical;
                    }
                    else if (status == WmiMonitor.Status.Warning)
                    {
                        _statusItem.Status = StatusType.Warning;
                    }
                    else
                    {
                        _statusItem.Status = StatusType.OK;
                    }
                }
            }

			// Convert.ToInt64 rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4. The "#,0"
			// format then adds group separators, for example 12345 becomes "12,345" under an
			// English culture.
			_statusItem.Stat = Convert.ToInt64(request.Value);
			_statusItem.Description = _statusItem.Stat.ToString("#,0");
		}

		protected virtual void UpdateResults(WmiRequest request)
		{
		}

        private void QueryDisplayItem_ExpandedChanged(object sender, EventArgs e)
        {
            RefreshControl();
        }

        /// <summary>
        /// Refreshes only when the item becomes visible, not when it is hidden.
        /// </summary>
        private void QueryDisplayItem_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
                RefreshControl();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Runs after the base designer code and overrides it. A left padding of 30 indents the
        /// children, and the marketing button is hidden, so the base height sums leave out its
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryDisplayItem));
            this.SuspendLayout();
            // 
            // pnlOuterContainer
            // 
            this.pnlOuterContainer.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
            // 
            // BaseOperation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MarketingButtonVisible = false;
            this.Name = "BaseOperation";
            this.StatusIcon = ((System.Drawing.Image)(resources.GetObject("$this.StatusIcon")));
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
	}
}

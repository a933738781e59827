namespace TViewClient
{
    partial class TViewCurrentReading
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label sensorName4;
        private System.Windows.Forms.Label sensorName3;
        private System.Windows.Forms.Label sensorName2;
        private System.Windows.Forms.Label sensorName1;
        private System.Windows.Forms.Label sensorReading1c1;
        private System.Windows.Forms.Label sensorReading2c1;
        private System.Windows.Forms.Label sensorReading3c1;
        private System.Windows.Forms.Label sensorReading4c1;
        private System.Windows.Forms.DataVisualization.Charting.Chart sensorChart;
        private System.Windows.Forms.Label sensorReading4c2;
        private System.Windows.Forms.Label sensorReading3c2;
        private System.Windows.Forms.Label sensorReading2c2;
        private System.Windows.Forms.Label sensorReading1c2;
        private System.Windows.Forms.Label batteryAlert4;
        private System.Windows.Forms.Label batteryAlert3;
        private System.Windows.Forms.Label batteryAlert2;
        private System.Windows.Forms.Label batteryAlert1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea4 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea5 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series3 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series4 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series5 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series6 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series7 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series8 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.sensorName4 = new System.Windows.Forms.Label();
            this.sensorName3 = new System.Windows.Forms.Label();
            this.sensorName2 = new System.Windows.Forms.Label();
            this.sensorName1 = new System.Windows.Forms.Label();
            this.sensorReading1c1 = new System.Windows.Forms.Label();
            this.sensorReading2c1 = new System.Windows.Forms.Label();
            this.sensorReading3c1 = new System.Windows.Forms.Label();
            this.sensorReading4c1 = new System.Windows.Forms.Label();
            this.sensorChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.sensorReading4c2 = new System.Windows.Forms.Label();
            this.sensorReading3c2 = new System.Windows.Forms.Label();
            this.sensorReading2c2 = new System.Windows.Forms.Label();
            this.sensorReading1c2 = new System.Windows.Forms.Label();
            this.batteryAlert4 = new System.Windows.Forms.Label();
            this.batteryAlert3 = new System.Windows.Forms.Label();
            this.batteryAlert2 = new System.Windows.Forms.Label();
            this.batteryAlert1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.sensorChart)).BeginInit();
            this.SuspendLayout();
            // 
            // sensorName4
            // 
            this.sensorName4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorName4.ForeColor = System.Drawing.Color.Black;
            this.sensorName4.Location = new System.Drawing.Point(88, 513);
            this.sensorName4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorName4.Name = "sensorName4";
            this.sensorName4.Size = new System.Drawing.Size(210, 31);
            this.sensorName4.TabIndex = 1;
            this.sensorName4.Text = "Temperature Sensor";
            this.sensorName4.Visible = false;
            // 
            // sensorName3
            // 
            this.sensorName3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorName3.ForeColor = System.Drawing.Color.Black;
            this.sensorName3.Location = new System.Drawing.Point(88, 482);
            this.sensorName3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorName3.Name = "sensorName3";
            this.sensorName3.Size = new System.Drawing.Size(210, 31);
            this.sensorName3.TabIndex = 2;
            this.sensorName3.Text = "Temperature Sensor";
            this.sensorName3.Visible = false;
            // 
            // sensorName2
            // 
            this.sensorName2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorName2.ForeColor = System.Drawing.Color.Black;
            this.sensorName2.Location = new System.Drawing.Point(88, 451);
            this.sensorName2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorName2.Name = "sensorName2";
            this.sensorName2.Size = new System.Drawing.Size(210, 31);
            this.sensorName2.TabIndex = 3;
            this.sensorName2.Text = "Temperature Sensor";
            this.sensorName2.Visible = false;
            // 
            // sensorName1
            // 
            this.sensorName1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorName1.ForeColor = System.Drawing.Color.Black;
            this.sensorName1.Location = new System.Drawing.Point(88, 420);
            this.sensorName1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorName1.Name = "sensorName1";
            this.sensorName1.Size = new System.Drawing.Size(217, 31);
            this.sensorName1.TabIndex = 4;
            this.sensorName1.Text = "ABCDEFGHIJKLMNOPQRS";
            this.sensorName1.Visible = false;
            // 
            // sensorReading1c1
            // 
            this.sensorReading1c1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorReading1c1.ForeColor = System.Drawing.Color.Purple;
            this.sensorReading1c1.Location = new System.Drawing.Point(298, 420);
            this.sensorReading1c1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorReading1c1.Name = "sensorReading1c1";
            this.sensorReading1c1.Size = new System.Drawing.Size(89, 31);
            this.sensorReading1c1.TabIndex = 5;
            this.sensorReading1c1.Text = "99.9999%";
            this.sensorReading1c1.Visible = false;
            // 
            // sensorReading2c1
            // 
            this.sensorReading2c1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorReading2c1.ForeColor = System.Drawing.Color.Green;
            this.sensorReading2c1.Location = new System.Drawing.Point(298, 451);
            this.sensorReading2c1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorReading2c1.Name = "sensorReading2c1";
            this.sensorReading2c1.Size = new System.Drawing.Size(89, 31);
            this.sensorReading2c1.TabIndex = 6;
            this.sensorReading2c1.Text = "99.9999%";
            this.sensorReading2c1.Visible = false;
            // 
            // sensorReading3c1
            // 
            this.sensorReading3c1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorReading3c1.Location = new System.Drawing.Point(298, 482);
            this.sensorReading3c1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorReading3c1.Name = "sensorReading3c1";
            this.sensorReading3c1.Size = new System.Drawing.Size(89, 31);
            this.sensorReading3c1.TabIndex = 7;
            this.sensorReading3c1.Text = "99.9999%";
            this.sensorReading3c1.Visible = false;
            // 
            // sensorReading4c1
            // 
            this.sensorReading4c1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorReading4c1.ForeColor = System.Drawing.Color.Brown;
            this.sensorReading4c1.Location = new System.Drawing.Point(298, 513);
            this.sensorReading4c1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorReading4c1.Name = "sensorReading4c1";
            this.sensorReading4c1.Size = new System.Drawing.Size(89, 31);
            this.sensorReading4c1.TabIndex = 8;
            this.sensorReading4c1.Text = "99.9999%";
            this.sensorReading4c1.Visible = false;
            // 
            // sensorChart
            // 
            chartArea1.AxisX.IsLabelAutoFit = false;
            chartArea1.AxisX.LabelStyle.Angle = -45;
            chartArea1.AxisX.LabelStyle.Format = "MM/dd/yy HH:mm:ss";
            chartArea1.AxisX.LabelStyle.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Seconds;
            chartArea1.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisX.MajorTickMark.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisX2.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chartArea1.AxisY.IsStartedFromZero = false;
            chartArea1.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisY.MajorTickMark.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Milliseconds;
            chartArea1.AxisY.MajorTickMark.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisY.Title = "Temperature";
            chartArea1.AxisY2.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chartArea1.AxisY2.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisY2.MajorTickMark.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisY2.TextOrientation = System.Windows.Forms.DataVisualization.Charting.TextOrientation.Rotated90;
            chartArea1.AxisY2.Title = "Pressure";
            chartArea1.InnerPlotPosition.Auto = false;
            chartArea1.InnerPlotPosition.Height = 90F;
            chartArea1.InnerPlotPosition.Width = 90F;
            chartArea1.InnerPlotPosition.X = 10F;
            chartArea1.Name = "chartArea";
            chartArea1.Position.Auto = false;
            chartArea1.Position.Height = 85F;
            chartArea1.Position.Width = 68F;
            chartArea1.Position.X = 22F;
            chartArea1.Position.Y = 10F;
            chartArea2.AxisX.LabelStyle.Enabled = false;
            chartArea2.AxisX.MajorGrid.Enabled = false;
            chartArea2.AxisX.MajorTickMark.Enabled = false;
            chartArea2.AxisY.LabelStyle.Enabled = false;
            chartArea2.AxisY.MajorGrid.Enabled = false;
            chartArea2.AxisY.MajorTickMark.Enabled = false;
            chartArea2.BackColor = System.Drawing.Color.Transparent;
            chartArea2.BorderColor = System.Drawing.Color.Transparent;
            chartArea2.InnerPlotPosition.Auto = false;
            chartArea2.InnerPlotPosition.Height = 90F;
            chartArea2.InnerPlotPosition.Width = 90F;
            chartArea2.InnerPlotPosition.X = 10F;
            chartArea2.Name = "seriesArea2";
            chartArea2.Position.Auto = false;
            chartArea2.Position.Height = 85F;
            chartArea2.Position.Width = 68F;
            chartArea2.Position.X = 22F;
            chartArea2.Position.Y = 10F;
            chartArea3.AxisX.LabelStyle.Enabled = false;
            chartArea3.AxisX.LineWidth = 0;
            chartArea3.AxisX.MajorGrid.Enabled = false;
            chartArea3.AxisX.MajorTickMark.Enabled = false;
            chartArea3.AxisY.MajorGrid.Enabled = false;
            chartArea3.AxisY.Title = "Pressure";
            chartArea3.BackColor = System.Drawing.Color.Transparent;
            chartArea3.BorderColor = System.Drawing.Color.Transparent;
            chartArea3.InnerPlotPosition.Auto = false;
            chartArea3.InnerPlotPosition.Height = 90F;
            chartArea3.InnerPlotPosition.Width = 82F;
            chartArea3.InnerPlotPosition.X = 10F;
            chartArea3.Name = "axisArea2";
            chartArea3.Position.Auto = false;
            chartArea3.Position.Height = 85F;
            chartArea3.Position.Width = 68F;
            chartArea3.Position.X = 11F;
            chartArea3.Position.Y = 10F;
            chartArea4.AxisX.LabelStyle.Enabled = false;
            chartArea4.AxisX.MajorGrid.Enabled = false;
            chartArea4.AxisX.MajorTickMark.Enabled = false;
            chartArea4.AxisY.LabelStyle.Enabled = false;
            chartArea4.AxisY.MajorGrid.Enabled = false;
            chartArea4.AxisY.MajorTickMark.Enabled = false;
            chartArea4.BackColor = System.Drawing.Color.Transparent;
            chartArea4.BorderColor = System.Drawing.Color.Transparent;
            chartArea4.InnerPlotPosition.Auto = false;
            chartArea4.InnerPlotPosition.Height = 90F;
            chartArea4.InnerPlotPosition.Width = 90F;
            chartArea4.InnerPlotPosition.X = 10F;
            chartArea4.Name = "seriesArea3";
            chartArea4.Position.Auto = false;
            chartArea4.Position.Height = 85F;
            chartArea4.Position.Width = 68F;
            chartArea4.Position.X = 22F;
            chartArea4.Position.Y = 10F;
            chartArea5.AxisX.LabelStyle.Enabled = false;
            chartArea5.AxisX.MajorGrid.Enabled = false;
            chartArea5.AxisX.MajorTickMark.Enabled = false;
            chartArea5.AxisY.MajorGrid.Enabled = false;
            chartArea5.AxisY.Title = "Humidity(%)";
            chartArea5.BackColor = System.Drawing.Color.Transparent;
            chartArea5.BorderColor = System.Drawing.Color.Transparent;
            chartArea5.InnerPlotPosition.Auto = false;
            chartArea5.InnerPlotPosition.Height = 90F;
            chartArea5.InnerPlotPosition.Width = 82F;
            chartArea5.InnerPlotPosition.X = 10F;
            chartArea5.Name = "axisArea3";
            chartArea5.Position.Auto = false;
            chartArea5.Position.Height = 85F;
            chartArea5.Position.Width = 68F;
            chartArea5.Position.Y = 10F;
            this.sensorChart.ChartAreas.Add(chartArea1);
            this.sensorChart.ChartAreas.Add(chartArea2);
            this.sensorChart.ChartAreas.Add(chartArea3);
            this.sensorChart.ChartAreas.Add(chartArea4);
            this.sensorChart.ChartAreas.Add(chartArea5);
            this.sensorChart.Location = new System.Drawing.Point(0, 0);
            this.sensorChart.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.sensorChart.Name = "sensorChart";
            series1.ChartArea = "chartArea";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series1.Color = System.Drawing.Color.Purple;
            series1.Name = "Sensor1c1";
            series1.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            series2.ChartArea = "chartArea";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series2.Color = System.Drawing.Color.HotPink;
            series2.Name = "Sensor1c2";
            series2.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            series3.ChartArea = "chartArea";
            series3.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series3.Color = System.Drawing.Color.Green;
            series3.Name = "Sensor2c1";
            series3.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            series4.ChartArea = "chartArea";
            series4.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series4.Color = System.Drawing.Color.SpringGreen;
            series4.Name = "Sensor2c2";
            series4.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            series5.ChartArea = "chartArea";
            series5.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series5.Color = System.Drawing.Color.Blue;
            series5.Name = "Sensor3c1";
            series5.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            series6.ChartArea = "chartArea";
            series6.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series6.Color = System.Drawing.Color.DodgerBlue;
            series6.Name = "Sensor3c2";
            series6.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            series7.ChartArea = "chartArea";
            series7.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series7.Color = System.Drawing.Color.Brown;
            series7.Name = "Sensor4c1";
            series7.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            series8.BorderColor = System.Drawing.Color.Transparent;
            series8.ChartArea = "chartArea";
            series8.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series8.Color = System.Drawing.Color.OrangeRed;
            series8.Name = "Sensor4c2";
            series8.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            this.sensorChart.Series.Add(series1);
            this.sensorChart.Series.Add(series2);
            this.sensorChart.Series.Add(series3);
            this.sensorChart.Series.Add(series4);
            this.sensorChart.Series.Add(series5);
            this.sensorChart.Series.Add(series6);
            this.sensorChart.Series.Add(series7);
            this.sensorChart.Series.Add(series8);
            this.sensorChart.Size = new System.Drawing.Size(800, 400);
            this.sensorChart.SuppressExceptions = true;
            this.sensorChart.TabIndex = 9;
            this.sensorChart.Text = "chart1";
            this.sensorChart.DoubleClick += new System.EventHandler(this.SensorChart_DoubleClick);
            // 
            // sensorReading4c2
            // 
            this.sensorReading4c2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorReading4c2.ForeColor = System.Drawing.Color.OrangeRed;
            this.sensorReading4c2.Location = new System.Drawing.Point(394, 513);
            this.sensorReading4c2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorReading4c2.Name = "sensorReading4c2";
            this.sensorReading4c2.Size = new System.Drawing.Size(90, 31);
            this.sensorReading4c2.TabIndex = 13;
            this.sensorReading4c2.Text = "99.9999%";
            this.sensorReading4c2.Visible = false;
            // 
            // sensorReading3c2
            // 
            this.sensorReading3c2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorReading3c2.ForeColor = System.Drawing.Color.DodgerBlue;
            this.sensorReading3c2.Location = new System.Drawing.Point(395, 482);
            this.sensorReading3c2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorReading3c2.Name = "sensorReading3c2";
            this.sensorReading3c2.Size = new System.Drawing.Size(89, 31);
            this.sensorReading3c2.TabIndex = 12;
            this.sensorReading3c2.Text = "99.9999%";
            this.sensorReading3c2.Visible = false;
            // 
            // sensorReading2c2
            // 
            this.sensorReading2c2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorReading2c2.ForeColor = System.Drawing.Color.SpringGreen;
            this.sensorReading2c2.Location = new System.Drawing.Point(395, 451);
            this.sensorReading2c2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorReading2c2.Name = "sensorReading2c2";
            this.sensorReading2c2.Size = new System.Drawing.Size(89, 31);
            this.sensorReading2c2.TabIndex = 11;
            this.sensorReading2c2.Text = "99.9999%";
            this.sensorReading2c2.Visible = false;
            // 
            // sensorReading1c2
            // 
            this.sensorReading1c2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorReading1c2.ForeColor = System.Drawing.Color.HotPink;
            this.sensorReading1c2.Location = new System.Drawing.Point(395, 420);
            this.sensorReading1c2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sensorReading1c2.Name = "sensorReading1c2";
            this.sensorReading1c2.Size = new System.Drawing.Size(89, 31);
            this.sensorReading1c2.TabIndex = 10;
            this.sensorReading1c2.Text = "99.9999%";
            this.sensorReading1c2.Visible = false;
            // 
            // batteryAlert4
            // 
            this.batteryAlert4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.batteryAlert4.ForeColor = System.Drawing.Color.Red;
            this.batteryAlert4.Location = new System.Drawing.Point(491, 513);
            this.batteryAlert4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.batteryAlert4.Name = "batteryAlert4";
            this.batteryAlert4.Size = new System.Drawing.Size(100, 31);
            this.batteryAlert4.TabIndex = 14;
            this.batteryAlert4.Text = "Battery Low!";
            this.batteryAlert4.Visible = false;
            // 
            // batteryAlert3
            // 
            this.batteryAlert3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.batteryAlert3.ForeColor = System.Drawing.Color.Red;
            this.batteryAlert3.Location = new System.Drawing.Point(491, 482);
            this.batteryAlert3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.batteryAlert3.Name = "batteryAlert3";
            this.batteryAlert3.Size = new System.Drawing.Size(100, 31);
            this.batteryAlert3.TabIndex = 15;
            this.batteryAlert3.Text = "Battery Low!";
            this.batteryAlert3.Visible = false;
            // 
            // batteryAlert2
            // 
            this.batteryAlert2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.batteryAlert2.ForeColor = System.Drawing.Color.Red;
            this.batteryAlert2.Location = new System.Drawing.Point(492, 451);
            this.batteryAlert2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.batteryAlert2.Name = "batteryAlert2";
            this.batteryAlert2.Size = new System.Drawing.Size(100, 31);
            this.batteryAlert2.TabIndex = 16;
            this.batteryAlert2.Text = "Battery Low!";
            this.batteryAlert2.Visible = false;
            // 
            // batteryAlert1
            // 
            this.batteryAlert1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.batteryAlert1.ForeColor = System.Drawing.Color.Red;
            this.batteryAlert1.Location = new System.Drawing.Point(492, 420);
            this.batteryAlert1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.batteryAlert1.Name = "batteryAlert1";
            this.batteryAlert1.Size = new System.Drawing.Size(100, 31);
            this.batteryAlert1.TabIndex = 17;
            this.batteryAlert1.Text = "Battery Low!";
            this.batteryAlert1.Visible = false;
            // 
            // TViewCurrentReading
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DarkKhaki;
            this.ClientSize = new System.Drawing.Size(801, 557);
            this.Controls.Add(this.batteryAlert1);
            this.Controls.Add(this.batteryAlert2);
            this.Controls.Add(this.batteryAlert3);
            this.Controls.Add(this.batteryAlert4);
            this.Controls.Add(this.sensorReading4c2);
            this.Controls.Add(this.sensorReading3c2);
            this.Controls.Add(this.sensorReading2c2);
            this.Controls.Add(this.sensorReading1c2);
            this.Controls.Add(this.sensorChart);
            this.Controls.Add(this.sensorReading4c1);
            this.Controls.Add(this.sensorReading3c1);
            this.Controls.Add(this.sensorReading2c1);
            this.Controls.Add(this.sensorReading1c1);
            this.Controls.Add(this.sensorName1);
            this.Controls.Add(this.sensorName2);
            this.Controls.Add(this.sensorName3);
            this.Controls.Add(this.sensorName4);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Blue;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "TViewCurrentReading";
            this.Padding = new System.Windows.Forms.Padding(6, 2, 0, 2);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.TViewCurrentReading_Load);
            ((System.ComponentModel.ISupportInitialize)(this.sensorChart)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

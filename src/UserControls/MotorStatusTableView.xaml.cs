/*
 * Models a table of motor rows for display and control. MotorStatus owns the row list plus a map
 * from device id to row position. AddMotor fills both, and the other methods look rows up by id to
 * push status flags, teaching targets, alignment corrections and current positions into them. Each
 * MotorStatusItem raises change notifications through SetProperty, derives Final from three target
 * components, and exposes Move, Stop and Home commands that act on the Motor it was built with.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Aurora;
using Aurora.View;
using Aurora.Api.Devices;
using System.Windows.Threading;
using Log = Aurora.Api.Logger;

namespace AuroraUIComponent.UserControls
{
    public partial class MotorStatusTableView : UserControl
    {

        public MotorStatusTableView()
        {
            InitializeComponent();

        }


    }
    /// <summary>
    /// MotorStatusItem is one table row. Its setters raise notification through SetProperty. The
    /// Teaching, Offset and Correction setters also announce Final, which has no backing field.
    /// </summary>
    public class MotorStatusItem : NotifyPropertyChangedBase
    {

        private bool use;
        public bool Use { get { return use; } set { SetProperty(ref use, value); } }

        private string deviceId;
        public string DeviceId { get { return deviceId; } set { SetProperty(ref deviceId, value); } }

        private double currPos;
        public double CurrPos { get { return currPos; } set { SetProperty(ref currPos, value); NotifyPropertyChanged("Final"); } }

        private double teaching;
        public double Teaching { get { return teaching; } set { SetProperty(ref teaching, value); NotifyPropertyChanged("Final"); } }

        private double offset;
        public double Offset { get { return offset; } set { SetProperty(ref offset, value); NotifyPropertyChanged("Final"); } }

        private double correction;
        public double Correction { get { return correction; } set { SetProperty(ref correction, value); NotifyPropertyChanged("Final"); } }

        /// <summary>
        /// Final is computed on every read. For example, Teaching 125, Offset 2 and Correction -0.5
        /// give 126.5.
        /// </summary>
        public double Final { get { return Teaching + Offset + Correction; } }



        private bool inPos;
        public bool InPos { get { return inPos; } set { SetProperty(ref inPos, value); } }

        private bool homeState;
        public bool HomeState { get { return homeState; } set { SetProperty(ref homeState, value); } }

        private bool servoOn;
        public bool ServoOn { get { return servoOn; } set { SetProperty(ref servoOn, value); } }

        private double target;
        public double Target { get { return target; } set { SetProperty(ref target, value); } }

        private bool error;
        public bool Error { get { return error; } set { SetProperty(ref error, value); } }

        private bool lLimit;
        public bool LLimit { get { return lLimit; } set { SetProperty(ref lLimit, value); } }

        private bool rLimit;
        public bool RLimit { get { return rLimit; } set { SetProperty(ref rLimit, value); } }
        //----------------------------
        // Command
        //----------------------------
        Motor _motor = null;


        public System.Windows.Input.ICommand CMD_Move { get; }
        /// <summary>
        /// Move sends the row's Target, not Final, and tags it with the teach-and-offset position
        /// type.
        /// </summary>
        private void PerformCmdMove(object commandParameter)
        {
            PerformCmdRelMove(Target, TargetPosType.TargetPosTypeTeachAndOffset);
        }

        /// <summary>
        /// The device's default velocity is read from its config on every call. A failed lookup, a
        /// config that is not a Motor.BaseConfig (InvalidCastException), or any motor call that
        /// throws is caught and only logged.
        /// </summary>
        private void PerformCmdRelMove(double target, TargetPosType type)
        {
            if(_motor == null)
            {
                Log.E($"motor is null");
                return;
            }

            try
            {
                double moveV = ((Motor.BaseConfig)Application.Current.AuroraEnv().DeviceManager.GetDeviceConfig(_motor.DeviceId)).DefaultVelocity;
                // A velocity of zero or less logs a warning and the move is not sent.
                if(moveV <= 0)
                {
                    Log.W($"Invalid Velocity({moveV}). Check default velocity of the motor device config.");
                    return;
                }
                // Target and velocity are set before Move, so the move starts with both in place.
                // The uint cast drops any fraction, so 12.7 becomes 12.
                _motor.SetTargetPosition(target, type);
                _motor.SetVelocity((uint)moveV);
                _motor.Move();
                Log.D($"{_motor.DeviceId} Move");
            }
            catch(Exception ex)
            {
                Log.E(ex.Message);
            }
        }
        

        public System.Windows.Input.ICommand CMD_Stop { get; }
        /// <summary>
        /// Stop and Home check for a null motor like Move does but have no try block. An exception
        /// from the motor call therefore reaches whoever executed the command.
        /// </summary>
        private void PerformCmdStop(object commandParameter)
        {
            if (_motor == null)
            {
                Log.E($"motor is null");
                return;
            }

            _motor.Stop();
        }

        public System.Windows.Input.ICommand CMD_Home { get; }
        private void PerformCmdHome(object commandParameter)
        {
            if (_motor == null)
            {
                Log.E($"motor is null");
                return;
            }

            _motor.Home();
        }

        //----------------------------
        // ctor
        //----------------------------
        public MotorStatusItem()
        {
            // The commands are created here so that every instance has them, including instances
            // built with the Motor overload, which chains to this constructor. Without a motor,
            // the commands only log an error.
            CMD_Move = new DelegateCommand(PerformCmdMove);
            CMD_Stop = new DelegateCommand(PerformCmdStop);
            CMD_Home = new DelegateCommand(PerformCmdHome);
        }

        public MotorStatusItem(Motor motor)
            : this()
        {
            this._motor = motor;
        }


        private Visibility moveVisible;
        public Visibility MoveVisible { get { return moveVisible; } set { SetProperty(ref moveVisible, value); } }
        private Visibility homeVisible;
        public Visibility HomeVisible { get { return homeVisible; } set { SetProperty(ref homeVisible, value); } }

    }

    public class MotorStatus
    {
        public List<MotorStatusItem> MotorStatusList { get; set; } = new List<MotorStatusItem>();

        /// <summary>
        /// _idx maps DeviceId to a position in MotorStatusList. These positions hold only for the
        /// list AddMotor appended to, since nothing here removes or reorders rows.
        /// </summary>
        Dictionary<string, int> _idx = new Dictionary<string, int>();

        public void AddMotor(Motor motor, bool useMove = true, bool useHome = true)
        {
            // The id is registered before the row is appended, so Count is the new row's index and
            // the first motor gets 0. A duplicate DeviceId makes Dictionary.Add throw before the
            // list changes.
            _idx.Add(motor.DeviceId, MotorStatusList.Count);
            MotorStatusList.Add(new MotorStatusItem(motor)
            {
                DeviceId = motor.DeviceId,
                Use = false,
                MoveVisible = useMove ? Visibility.Visible : Visibility.Collapsed,
                HomeVisible = useHome ? Visibility.Visible : Visibility.Collapsed
            });
        }
        public void UpdateStatus(MotorStatusUpdateItem statusItem)
        {
            // Unlike the Set methods, UpdateStatus does not check devId, and the indexer throws
            // KeyNotFoundException for an unknown id. Only the five flags are copied across;
            // IsChanged is not read.
            int idx = _idx[statusItem.devId];
            MotorStatusList[idx].InPos = statusItem.IsInPos;
            MotorStatusList[idx].ServoOn = statusItem.IsServoOn;
            MotorStatusList[idx].HomeState = statusItem.IsHomeState;
            MotorStatusList[idx].LLimit = statusItem.IsLLimit;
            MotorStatusList[idx].RLimit = statusItem.IsRLimit;
        }

        public void ClearUse()
        {
            foreach (var m in MotorStatusList)
                m.Use = false;
        }

        /// <summary>
        /// Zeroing Correction leaves Final equal to Teaching plus Offset.
        /// </summary>
        public void ClearAlign()
        {
            foreach (var m in MotorStatusList)
            {
                m.Correction = 0;
            }
        }


        /// <summary>
        /// Setting Use to true marks the row as targeted, and ClearUse resets the mark on every
        /// row. An unknown id changes nothing and returns false.
        /// </summary>
        public bool SetTarget(string devId, double teaching, double offset)
        {
            if (_idx.ContainsKey(devId))
            {
                MotorStatusList[_idx[devId]].Use = true;
                MotorStatusList[_idx[devId]].Teaching = teaching;
                MotorStatusList[_idx[devId]].Offset = offset;
                return true;
            }
            return false;
        }
        /// <summary>
        /// This overload adds the carrier position into Teaching: teaching 100 with carrier 20
        /// stores Teaching 120.
        /// </summary>
        public bool SetTarget(string devId, double teaching, double offset, double TeachingCarrierPos)
        {
            return SetTarget(devId, teaching+TeachingCarrierPos, offset);
        }
        /// <summary>
        /// Teaching 100, carrier 20 and distance 5 store Teaching 125 through the three-value
        /// overload. Offset passes through unchanged.
        /// </summary>
        public bool SetTarget(string devId, double teaching, double offset, double TeachingCarrierPos, double TeachingDisToCam)
        {
            return SetTarget(devId, teaching+ TeachingCarrierPos+ TeachingDisToCam, offset);
        }

        public bool SetAlignValue(string devId, double alignValue)
        {
            if (_idx.ContainsKey(devId))
            {
                MotorStatusList[_idx[devId]].Correction = alignValue;
                return true;
            }
            return false;
        }

        public bool SetCurrPos(string devId, double currPos)
        {
            if (_idx.ContainsKey(devId))
            {
                MotorStatusList[_idx[devId]].CurrPos = currPos;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A status message consumed by UpdateStatus. devId must equal a DeviceId already given to
    /// AddMotor.
    /// </summary>
    public class MotorStatusUpdateItem
    {
        public string devId;

        public bool IsChanged = false;
        public bool IsServoOn = false;
        public bool IsInPos = false;
        public bool IsHomeState = false;
        public bool IsLLimit = false;
        public bool IsRLimit = false;
    }
}

// Stand-in for the Aurora host program's devices (namespace Aurora.Api.Devices). A device can't
// be had here: this motor only records the commands it is given in the log.
using System;

namespace Aurora.Api.Devices
{
    public enum TargetPosType { Rel, TargetPosTypeTeachAndOffset }

    public enum JogVelIndex { Low, Middle, High }

    public enum JogImageType { Default, LeftRight, UpDown, DownUp, CwCcw, CcwCw }

    public class Range<T>
    {
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; set; }
        public T Max { get; set; }
    }

    public class Motor
    {
        private readonly Logger _Log;

        public Motor(string deviceId)
        {
            DeviceId = deviceId;
            _Log = new Logger("Motor." + deviceId);
        }

        public string DeviceId { get; }

        public void Jog(int direction, double velocity) => _Log.I($"Jog {direction} at {velocity}");
        public void Stop() => _Log.I("Stop");
        public void Home() => _Log.I("Home");
        public void SetTargetPosition(double position, TargetPosType type) => _Log.I($"Target {position} ({type})");
        public void SetVelocity(uint velocity) => _Log.I($"Velocity {velocity}");
        public void Move() => _Log.I("Move");

        public class BaseConfig
        {
            public double DefaultVelocity { get; set; }
        }
    }
}

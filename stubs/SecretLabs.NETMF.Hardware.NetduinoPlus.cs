// Stand-in for the Netduino Plus board library: the pins and PWM channels the program uses.
using Microsoft.SPOT.Hardware;

namespace SecretLabs.NETMF.Hardware.NetduinoPlus
{
    public static class Pins
    {
        public const Cpu.Pin GPIO_PIN_A0 = Cpu.Pin.GPIO_PIN_A0;
        public const Cpu.Pin GPIO_PIN_A1 = Cpu.Pin.GPIO_PIN_A1;
        public const Cpu.Pin GPIO_PIN_A2 = Cpu.Pin.GPIO_PIN_A2;
        public const Cpu.Pin GPIO_PIN_D12 = Cpu.Pin.GPIO_PIN_D12;
        public const Cpu.Pin GPIO_PIN_D13 = Cpu.Pin.GPIO_PIN_D13;
    }

    public static class PWMChannels
    {
        public const Cpu.PWMChannel PWM_PIN_D11 = Cpu.PWMChannel.PWM_PIN_D11;
        public const Cpu.PWMChannel PWM_PIN_D3 = Cpu.PWMChannel.PWM_PIN_D3;
    }
}

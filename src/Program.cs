using System;
using System.Threading;
using System.IO.Ports;
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;
using SecretLabs.NETMF.Hardware.NetduinoPlus;
using Microtoolskit.Hardware.Displays;

namespace NPM2280V1310
{
    /// <summary>
    /// Drives two motors from the potentiometer, shows set and measured speed, and records a timed
    /// speed table for one shot.
    /// </summary>
    public class Program
    {
        // Compteurs d'impulsions
        static uint counter = 0;
        static uint counter_1 = 0;
        // verrou partagé par le Timer et le gestionnaire d'interruptions
        static readonly object counterLock = new object();
        // enumération des modes possibles
        enum Modes { ReglageVitesse, MesureTir, Transfert };
        // initialisation du mode par défaut
        static Modes mode = Modes.ReglageVitesse;

        public static void Main()
        {
            int dueMillis = 0;			// attende avant démarrage Timer en ms
            int FrequenceHz = 1000;		// Fréquence des PWM en Hz
            int PAS=0;					// rapport cyclique initial des PWM

            double pasvitesse = 0.018;	// PAS du Timer en secondes
            double poids = 1.25;		// facture de conversion
            int taille = 100;			// taille maximum du tableau
            double vitesse = 0;			// variable mesure ponctuelle
            float[] mytable = new float[taille];	// déclararion tableau
            int index = 0;							// index du tableau

            // déclaration des objets

            // Pot R4
            AnalogInput anaCsgInput = new AnalogInput(Microsoft.SPOT.Hardware.Cpu.AnalogChannel.ANALOG_3);

            // Moteur 1 D11 (sortie PWM D11)
            PWM pwmMot1 = new PWM(PWMChannels.PWM_PIN_D11, FrequenceHz, PAS, false);

            // Moteur 1 D13
            OutputPort OpMot1 = new OutputPort(Pins.GPIO_PIN_D13, false);

            // Moteur 2 D3 (sortie PWM D3)
            PWM pwmMot2 = new PWM(PWMChannels.PWM_PIN_D3, FrequenceHz, PAS, false);

            // Moteur 2 D12
            OutputPort OpMot2 = new OutputPort(Pins.GPIO_PIN_D12, true);

            // Afficheur SOFELEC
            ELCD162 MyLCD = new ELCD162("COM1", 19200, Parity.None, 8, StopBits.One);
            MyLCD.Init();
            MyLCD.ClearScreen(); //effacer l'écran

            // Interruptions
            // A0
            InterruptPort A0int = new InterruptPort(Pins.GPIO_PIN_A0, true, Port.ResistorMode.Disabled, Port.InterruptMode.InterruptEdgeBoth);
            // A1
            InterruptPort A1int = new InterruptPort(Pins.GPIO_PIN_A1, true, Port.ResistorMode.Disabled, Port.InterruptMode.InterruptEdgeBoth);
            // Interrupteur
            InputPort InpSwitch = new InputPort(Pins.GPIO_PIN_A2, false, Port.ResistorMode.Disabled);

            // Initialiser les gestionnaires d'interruptions
            A0int.OnInterrupt += new NativeEventHandler(measureFreq);
            A1int.OnInterrupt += new NativeEventHandler(measureFreq);
            // Bloquer les interruptions pour démarrage
            A0int.DisableInterrupt();
            A1int.DisableInterrupt();

            // Initialisation  du Timer
            Timer Timer1 = new Timer(new TimerCallback(SaveAndRazCounter), 0u, dueMillis, (int)(1000*pasvitesse));

            // démarrer les PWM
            pwmMot1.Start();
            pwmMot2.Start();

            // PAS de la conversion
            anaCsgInput.Scale = 0.75;

            // Débloquer les interruptions
            A0int.EnableInterrupt();
            A1int.EnableInterrupt();

            // The switch is read once per pass; a pass in ReglageVitesse lasts about 1 s, so a
            // short press can be missed.
            while (true)
            {
                // Appuyer interrupteur "start"
                // pour activer la mesure du tir
                if (mode == Modes.ReglageVitesse && InpSwitch.Read()) mode = Modes.MesureTir;

                // ordonanceur activation des modes
                switch (mode)
                {
                    case Modes.ReglageVitesse:
                        // Encoder edges arriving while interrupts are blocked are not counted, so
                        // the window in progress reads low.
                        A0int.DisableInterrupt();
                        A1int.DisableInterrupt();
                        double vitesser = anaCsgInput.Read(); //vitesse de plongée
                        // With the 0 to 0.75 input the set point runs from -488 to about 6464
                        // tr/mn, and it reaches 500 only above about 0.107.
                        double consigne = 9270 * vitesser - 488; // en tr/mn par la méthode des pentes
                        // Pulses per 18 ms window scaled to rpm, for example 10 pulses gives 1.25
                        // * 10 / 0.018, about 694 tr/mn.
                        vitesse = poids * ( counter_1 / pasvitesse);  // en tr/mn
                        MyLCD.ClearScreen();
                        if (consigne < 500) MyLCD.PutString("Csg= trop faible");
                        else MyLCD.PutString("Csg= " + consigne.ToString("F0") + "tr/mn");
                        Debug.Print("n = " + vitesse.ToString("F1"));
                        MyLCD.SetCursor(0, 1);
                        MyLCD.PutString("n  = " + vitesse.ToString("F0") + "tr/mn");
                        pwmMot1.DutyCycle = vitesser; // régler le PAS du PWM
                        pwmMot2.DutyCycle = vitesser;  // régler le PAS du PWM
                        A0int.EnableInterrupt();
                        A1int.EnableInterrupt();
                        Thread.Sleep(1000); //maintenir l'affichage
                        break;

                    case Modes.MesureTir:
                        A0int.DisableInterrupt();
                        MyLCD.ClearScreen();
                        MyLCD.PutString("Mesure tir...");
                        A0int.EnableInterrupt();
                        A1int.EnableInterrupt();

                        // 100 samples at 18 ms take about 1.8 s, and the switch is not read again
                        // until the table is full.
                        index = 0;
                        do
                        {
                            // Each sample reads the last finished timer window, so samples taken
                            // within one window can repeat the same value.
                            vitesse = poids * (counter_1 / pasvitesse); // en tr/mn
                            mytable[index] = (float)vitesse;
                            index = index + 1;
                            Thread.Sleep((int)(1000*pasvitesse));
                        } while (index < mytable.Length);
                        mode = Modes.Transfert;
                        break;

                    case Modes.Transfert:
                        A0int.DisableInterrupt();
                        MyLCD.ClearScreen();
                        MyLCD.PutString("Transfert");
                        for (int r = 0; r < mytable.Length; r++)
                            Debug.Print(r + " : " + mytable[r].ToString("F0"));
                        Thread.Sleep(2000); //maintenir l'écran
                        // If the switch is still closed on the next pass, a new shot measurement
                        // starts at once.
                        mode = Modes.ReglageVitesse;
                        break;
                }
            }
        }

        // procédure appelée à chaque période du Timer :
        // sauvegarder le compteur d'impulsions puis le remettre à zéro
        private static void SaveAndRazCounter(Object RazCount)
        {
            // Copy and reset under the handler's lock, so no edge falls between the two and
            // counter_1 always holds the full count of the last 18 ms window.
            lock (counterLock)
            {
                counter_1 = counter;      // sauvegarder la valeur
                counter = (uint)RazCount; // raz du compteur
            }
        }

        // procédure pour compter les impulsions provenant du codeur
        // (incrémenter le compteur)
        private static void measureFreq(uint port, uint state, DateTime time)
        {
            // Both A0 and A1 share this handler on both edges, so every edge on either pin adds
            // one to the same counter.
            lock (counterLock) counter++;
        }

    }
}

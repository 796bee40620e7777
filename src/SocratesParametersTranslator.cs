/*
 * Converts simulation settings between the numeric strings used by SOCRATES and the simulator's
 * names. Each ToSim method changes the value only when it parses as an integer and otherwise
 * returns the input unchanged. Each ToSocrates method matches on the name instead. Round trips are
 * not always exact: day time 14 becomes DAY and then 10, and the payload size is scaled by 100 in
 * each direction.
 */
using System;


/// <summary>
/// Set of methods for translating the values of the parameters to and from the SOCRATES values
/// </summary>
static public class SocratesParametersTranslator
{
    static public string TranslateScenarioToSim(string val)
    {
        int scenario;
        string ret = val;
        if (Int32.TryParse(val, out scenario))
        {
            switch (scenario)
            {
                case 0: ret = "MountainPass"; break;
                case 2: ret = "Testland"; break;
                case 5: ret = "Mineland"; break;
                // Any other number, such as 3, becomes Testland, which maps back to 2.
                default: ret = "Testland"; break;
            }
        }

        return ret;
    }

    static public string TranslateDayTimeToSim(string val)
    {
        int dayTime;
        string ret = val;
        if (Int32.TryParse(val, out dayTime))
        {
            switch (dayTime)
            {
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                // Hours 8 to 18 inclusive are DAY, and 7 and 19 mark the edges; every other
                // integer, such as 0 or 25, is NIGHT.
                case 18: ret = "DAY"; break;
                case 19: ret = "DUSK"; break;
                case 7: ret = "DAWN"; break;
                default: ret = "NIGHT"; break;
            }
        }

        return ret;
    }

    static public string TranslateWeatherTypeToSim(string val)
    {
        int weather;
        string ret = val;
        if (Int32.TryParse(val, out weather))
        {
            // 0 is SUNNY and every other integer is RAINY; the reverse direction sends RAINY as 3.
            ret = (weather == 0) ? "SUNNY" : "RAINY";
        }

        return ret;
    }


    static public string TranslateVehicleToSim(string val)
    {
        int vehicle;
        string ret = val;
        if (Int32.TryParse(val, out vehicle))
        {
            // Every integer maps to the same vehicle name.
            ret = "MERCEDES_ACTROS_TRAILER";
        }

        return ret;
    }


    static public string TranslateTransmissionTypeToSim(string val)
    {
        int transmissionType;
        string ret = val;
        if (Int32.TryParse(val, out transmissionType))
        {
            // Only 2 means AUTOMATIC.
            ret = (transmissionType == 2) ? "AUTOMATIC" : "MANUAL";
        }

        return ret;
    }


    static public string TranslatePayLoadSizeToSim(string val)
    {
        int payloadSize;
        string ret = val;
        if (Int32.TryParse(val, out payloadSize))
        {
            // The value is in hundredths, so 250 becomes 2.50; String.Format uses the current
            // culture, so the decimal separator may be a comma.
            ret = String.Format("{0:0.00}", (float)payloadSize / 100);
        }

        return ret;
    }

    static public string TranslatePayLoadDistributionToSim(string val)
    {
        int payloadDistribution;
        string ret = val;
        if (Int32.TryParse(val, out payloadDistribution))
        {
            switch (payloadDistribution)
            {
                case 0: ret = "MIDDLE"; break;
                case 1: ret = "FRONT"; break;
                // Numbers outside 0 to 2 are returned as the same digit string.
                case 2: ret = "BACK"; break;
            }

        }

        return ret;
    }


    static public string TranslateScenarioToSocrates(string val)
    {
        string ret = val;
        switch (val)
        {
            case "MountainPass": ret = "0"; break;
            case "Testland": ret = "2"; break;
            case "Mineland": ret = "5"; break;
            // Unknown names yield the text Testland, not a number.
            default: ret = "Testland"; break;
        }

        return ret;
    }

    static public string TranslateDayTimeToSocrates(string val)
    {
        string ret = val;
        switch (ret)
        {
            case "DAY": ret = "10"; break;
            case "DUSK": ret = "19"; break;
            case "DAWN": ret = "7"; break;
            // Any other value, NIGHT included, becomes hour 22.
            default: ret = "22"; break;
        }

        return ret;
    }

    static public string TranslateTransmissionTypeToSocrates(string val)
    {
        string ret = val;
        // Anything other than MANUAL, including null, is sent as 2 (AUTOMATIC).
        ret = (ret == "MANUAL") ? "0" : "2";
        return ret;
    }

    static public string TranslateVehicleToSocrates(string val)
    {
        string ret = val;
        switch (ret)
        {
            case "MERCEDES_ACTROS_TRAILER": ret = "4"; break;
            // Every name, known or not, gives 4.
            default: ret = "4"; break;
        }
        return ret;
    }

    static public string TranslateWeatherTypeToSocrates(string val)
    {
        string ret = val;
        // Only SUNNY maps to 0; anything else, null included, becomes 3.
        ret = (ret == "SUNNY") ? "0" : "3";
        return ret;
    }

    static public string TranslatePayLoadDistributionToSocrates(string val)
    {
        string ret = val;
        switch (val)
        {
            case "MIDDLE": ret = "0"; break;
            case "FRONT": ret = "1"; break;
            // Unknown names are returned unchanged.
            case "BACK": ret = "2"; break;
        }

        return ret;
    }


    static public string TranslatePayLoadSizeToSocrates(string val)
    {
        float payloadSize;
        string ret = val;
        if (float.TryParse(val, out payloadSize))
        {
            // Reverses the hundredths scaling, so 2.5 becomes 250; float.TryParse also follows the
            // current culture.
            ret = String.Format("{0}", payloadSize * 100);
        }

        return ret;
    }

}

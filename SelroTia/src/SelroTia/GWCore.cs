/*
 * Wraps a native engine in a disposable object and publishes a set of numeric keys as static
 * fields. The static constructor fills in every key once, before the type is first used, and the
 * keys fall into groups that each start at a *_CONTEXT value. Each instance creates its own engine
 * through NativeMethods._InitCore and keeps the returned pointer in m_pCore. Dispose(true) later
 * hands that pointer to _KillCore and clears it, so a repeated Dispose does nothing.
 */
using System;

namespace SelroTia
{
    public class GWCore : IDisposable
    {
        static GWCore() 
        {
	        // Keys are grouped under WK_CONTEXT (4096), WK_BASE_CONTEXT (12288),
	        // WK_GRAPHIC_CONTEXT (16384) and WK_STRING_CONTEXT (20480). Within a group the values
	        // mostly rise in steps of 16 from the group's base; for example, WK_DELTA_PERIOD is
	        // 4096 + 16 = 4112 and WK_STRING is 20480 + 16 = 20496.
	        WK_STRING = 20496;
	        WK_STRING_CONTEXT = 20480;
	        WK_SAVE_GRAPHIC_IN_MEMORY = 16624;
	        WK_SAVE_GRAPHIC = 16608;
	        WK_ROTATE_GRAPHIC = 16592;
	        WK_PRESENT_GRAPHIC = 16576;
	        WK_IMAGE_ID = 16560;
	        WK_IMAGE_HEIGHT = 16544;
	        WK_IMAGE_WIDTH = 16528;
	        WK_RESAMPLE_VALUE = 16512;
	        WK_RELOAD_STYLESHEET = 16496;
	        WK_STYLESHEET = 16480;
	        WK_SPLINE = 16464;
	        WK_POLYNOMIAL_2 = 16448;
	        WK_CUBIC = 16432;
	        WK_LINEAR = 16416;
	        WK_INTERPOLATION = 16400;
	        WK_GRAPHIC_CONTEXT = 16384;
	        WK_WEATHER_FORECAST_NEXT_UPDATE = 12544;
	        WK_WEATHER_FORECAST_DATE = 12528;
	        WK_WEATHER_FORECAST_COMMENT = 12512;
	        WK_WEATHER_FORECAST = 12496;
	        WK_WEATHER_CONDITIONS_NEXT_UPDATE = 12480;
	        WK_WEATHER_CONDITIONS_DATE = 12464;
	        WK_WEATHER_CONDITIONS_COMMENT = 12448;
	        WK_WEATHER_CONDITIONS = 12432;
	        WK_GO_TO_LAST48H = 12416;
	        WK_GO_TO_LAST24H = 12400;
	        WK_GO_TO_LAST12H = 12384;
	        WK_GO_TO_END_SOURCE = 12368;
	        WK_GO_TO_BEGIN_SOURCE = 12352;
	        WK_PERIOD_BACKWARD = 12336;
	        WK_PERIOD_FORWARD = 12320;
	        WK_MOON_PHASE_IMAGES_PATH = 12304;
	        WK_BASE_CONTEXT = 12288;
	        WK_CALIBRATION = 4352;
	        WK_DELTA_VARIATIONS = 4336;
	        WK_END_PERIOD = 4320;
	        WK_START_PERIOD = 4304;
	        WK_UNITS = 4288;
	        WK_TIMEZONE = 4272;
	        WK_LATITUDE = 4256;
	        WK_LONGITUDE = 4240;
	        WK_ALTITUDE = 4224;
	        WK_SOURCE = 4208;
	        WK_STATION = 4192;
	        WK_COUNTRY = 4176;
	        WK_SOURCE_PERIOD_RANGE = 4144;
	        WK_FORECAST_PARAMETERS = 4128;
	        WK_DELTA_PERIOD = 4112;
	        WK_CONTEXT = 4096;
	        // Software, Debug and Hardware get the small values 3, 2 and 1, far below the lowest
	        // key of 4096, so none of them can equal any WK_ value.
	        Software = 3;
	        Debug = 2;
	        Hardware = 1;
        }
    
        /// <summary>
        /// These are public static fields rather than constants, and they get their values only
        /// from the static constructor above, so a value is changed by editing it there.
        /// </summary>
        public static uint Hardware;
        public static uint Debug;
        public static uint Software;

        public static uint WK_CONTEXT;
        public static uint WK_DELTA_PERIOD;
        public static uint WK_FORECAST_PARAMETERS;
        public static uint WK_SOURCE_PERIOD_RANGE;
        public static uint WK_COUNTRY;
        public static uint WK_STATION;
        public static uint WK_SOURCE;
        public static uint WK_ALTITUDE;
        public static uint WK_LONGITUDE;
        public static uint WK_LATITUDE;
        public static uint WK_TIMEZONE;
        public static uint WK_UNITS;
        public static uint WK_START_PERIOD;
        public static uint WK_END_PERIOD;
        public static uint WK_DELTA_VARIATIONS;
        public static uint WK_CALIBRATION;

        public static uint WK_BASE_CONTEXT;
        public static uint WK_MOON_PHASE_IMAGES_PATH;

        public static uint WK_PERIOD_FORWARD;
        public static uint WK_PERIOD_BACKWARD;
        public static uint WK_GO_TO_BEGIN_SOURCE;
        public static uint WK_GO_TO_END_SOURCE;
        public static uint WK_GO_TO_LAST12H;
        public static uint WK_GO_TO_LAST24H;
        public static uint WK_GO_TO_LAST48H;

        public static uint WK_WEATHER_CONDITIONS;
        public static uint WK_WEATHER_CONDITIONS_COMMENT;
        public static uint WK_WEATHER_CONDITIONS_DATE;
        public static uint WK_WEATHER_CONDITIONS_NEXT_UPDATE;
        public static uint WK_WEATHER_FORECAST;
        public static uint WK_WEATHER_FORECAST_COMMENT;
        public static uint WK_WEATHER_FORECAST_DATE;
        public static uint WK_WEATHER_FORECAST_NEXT_UPDATE;

        public static uint WK_GRAPHIC_CONTEXT;
        public static uint WK_INTERPOLATION;
        public static uint WK_LINEAR;
        public static uint WK_CUBIC;
        public static uint WK_POLYNOMIAL_2;
        public static uint WK_SPLINE;
        public static uint WK_STYLESHEET;
        public static uint WK_RELOAD_STYLESHEET;
        public static uint WK_RESAMPLE_VALUE;
        public static uint WK_IMAGE_WIDTH;
        public static uint WK_IMAGE_HEIGHT;
        public static uint WK_IMAGE_ID;
        public static uint WK_PRESENT_GRAPHIC;
        public static uint WK_ROTATE_GRAPHIC;
        public static uint WK_SAVE_GRAPHIC;
        public static uint WK_SAVE_GRAPHIC_IN_MEMORY;

        public static uint WK_STRING_CONTEXT;
        public static uint WK_STRING;

        /// <summary>
        /// Pointer to the native engine that this instance owns; it stays non-null from
        /// construction until Dispose releases it.
        /// </summary>
        unsafe private CCoreInterface* m_pCore;

        /// <summary>
        /// Every new instance creates a separate native engine, so each GWCore must be disposed to
        /// release its own engine.
        /// </summary>
        public unsafe GWCore()
        {
             m_pCore = NativeMethods._InitCore();
        }

        /// <summary>
        /// Passes the current engine pointer to _KillCore, the same native release call that
        /// Dispose uses.
        /// </summary>
        private unsafe void ReleaseCore()
        {
            NativeMethods._KillCore(m_pCore);
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            // Only the public Dispose() passes true, so the native engine is released only through
            // that call, and only once.
            if (disposing && m_pCore != null)
            {
                NativeMethods._KillCore(m_pCore);
                // Without this reset, a second Dispose would pass the already released pointer to
                // _KillCore again.
                m_pCore = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to finalize this object, because the native engine has already
            // been released here.
            GC.SuppressFinalize(this);
        }       
    }
}

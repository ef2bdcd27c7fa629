/*
 * Wraps an HttpInfo record and exposes its string fields under firmware-descriptor names, reading
 * and writing straight through to the wrapped object. The special type is stored as the enum name
 * and parsed again on each read. The explicit interface members report a fixed product class and
 * model only for the Speedport W 100 repeater type, and "-" otherwise.
 */
using System;

namespace Fendavel.MInfraIS2.Info
{
	[System.Serializable]
	public sealed class HttpInfoSpecial : Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor
	{
		HttpInfo _info;

		public HttpInfoSpecial ( HttpInfo info)
		{
			_info = info;
		}


		public HTTPSpecialDetectType SpecialType
		{
			get
			{
				try
				{
					// A null or unknown name in the wrapped record gives none instead of an
					// exception.
					return (HTTPSpecialDetectType) Enum.Parse (typeof (HTTPSpecialDetectType), _info.SpecialType);
				}
				catch (ArgumentNullException)
				{
					return HTTPSpecialDetectType.none;
				}
				catch (ArgumentException)
				{
					return HTTPSpecialDetectType.none;
				}
			}
			set
			{
                // Setting a special type also resets the device type to none.
                _info.Device = HTTPDeviceType.none;
				_info.SpecialType = value.ToString();
			}
		}

		public HttpReqResult ReqResult
		{
			get{return _info.ReqResult;}
			set{_info.ReqResult = value;}
		}

		public string Title
		{
			get{return _info.StartPageTitle;}
			set{_info.StartPageTitle = value;}
		}

		public string SerialNumber
		{
			get{return _info.StartPageContent;}
			set{_info.StartPageContent = value;}
		}

		public string FirmwareVersion
		{
			get{return _info.StartPageContentType;}
			set{_info.StartPageContentType = value;}
		}

		public string ModelName
		{
			get{return _info.HttpPort;}
			set{_info.HttpPort = value;}
		}

		/// <summary>
		/// For example, a repeater whose title is "Home" prints Speedport_W_100_Repeater/"Home".
		/// Without a title, the request result is printed instead.
		/// </summary>
		public override string ToString()
		{
			string result = SpecialType.ToString() + "/";
			if (!string.IsNullOrEmpty (Title))
				result +=  "\"" + Title + "\"";
			else
				result +=  ReqResult.ToString();
			return result;
		}

		#region IFirmwareDescriptor Members

		string Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor.ProductClass
		{
			get
			{
				if (SpecialType != HTTPSpecialDetectType.Speedport_W_100_Repeater)
					return "-";
				return "Router";
			}
		}

		string Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor.ModelName
		{
			get
			{
				if (SpecialType != HTTPSpecialDetectType.Speedport_W_100_Repeater)
					return "-";
				return "Speedport W 100";
			}

		}

		string Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor.FirmwareVersion
		{
			get
			{
				if (FirmwareVersion == null)
					return "-";
				return FirmwareVersion;
			}
		}

		#endregion
	}
}

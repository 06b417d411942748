/*
 * Holds a list of configuration entries under d. GetConfigs sets status to "00" after a successful
 * reply and "01" otherwise, adding Message on exceptions.
 */
using System.Collections.Generic;

namespace Travel.Model
{
	public class ConfigClass
	{
		public List<Configs> d { get; set; }

		public string status { get; set; }
		public string Message { get; set; }
	}

	public class Configs
	{
		public string ConfigKey { get; set; }
		public string ConfigParamKey { get; set; }
		public string ConfigValue { get; set; }
		public string ObjectId { get; set; }


	}
}

// Stand-in for DirectShowLib's core DirectShow interfaces (IBaseFilter, IPin, IFilterGraph/IGraphBuilder, IMediaControl, file source/sink).
using System;

namespace DirectShowLib
{
	public enum PinDirection
	{
		Input,
		Output
	}

	/// <summary>
	/// There is no Paused value here; DirectShow's FilterState also has State_Paused between
	/// Stopped and Running.
	/// </summary>
	public enum FilterState
	{
		Stopped,
		Running
	}

	public struct FilterInfo
	{
		public string achName;
		public IFilterGraph pGraph;
	}

	public struct PinInfo
	{
		public IBaseFilter filter;
		public PinDirection dir;
		public string name;
	}

	public interface IBaseFilter
	{
		int Stop();
		int Run(long tStart);
		int FindPin(string Id, out IPin ppPin);
		int QueryFilterInfo(out FilterInfo pInfo);
		int JoinFilterGraph(IFilterGraph pGraph, string pName);
	}

	public interface IPin
	{
		int Connect(IPin pReceivePin, AMMediaType pmt);
		int Disconnect();
		int ConnectedTo(out IPin ppPin);
		int QueryPinInfo(out PinInfo pInfo);
	}

	public interface IFilterGraph
	{
		int AddFilter(IBaseFilter pFilter, string pName);
		int RemoveFilter(IBaseFilter pFilter);
		int FindFilterByName(string pName, out IBaseFilter ppFilter);
		int ConnectDirect(IPin ppinOut, IPin ppinIn, AMMediaType pmt);
		int Disconnect(IPin ppin);
	}

	public interface IGraphBuilder : IFilterGraph
	{
		int Connect(IPin ppinOut, IPin ppinIn);
		int Render(IPin ppinOut);
	}

	public interface IFilterGraph2 : IGraphBuilder
	{
	}

	/// <summary>
	/// DirectShow's IMediaControl also has Pause and GetState.
	/// </summary>
	public interface IMediaControl
	{
		int Run();
		int Stop();
	}

	public interface IFileSinkFilter
	{
		int SetFileName(string pszFileName, AMMediaType pmt);
	}

	public interface IFileSourceFilter
	{
		int Load(string pszFileName, AMMediaType pmt);
	}

	public interface IMpeg2Demultiplexer
	{
		int CreateOutputPin(AMMediaType pMediaType, string pszPinName, out IPin ppIPin);
		int DeleteOutputPin(string pszPinName);
	}
}

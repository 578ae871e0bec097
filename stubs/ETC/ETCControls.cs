// Stand-in for the touch-controls package's joystick, touch pad and button: controls with named axes.
using System.Collections.Generic;

public class ETCJoystick : ETCBase
{
	public ETCAxis axisX = new ETCAxis(), axisY = new ETCAxis();
	internal override IEnumerable<ETCAxis> axes { get { return new[] { axisX, axisY }; } }
}

public class ETCTouchPad : ETCBase
{
	public ETCAxis axisX = new ETCAxis(), axisY = new ETCAxis();
	internal override IEnumerable<ETCAxis> axes { get { return new[] { axisX, axisY }; } }
}

public class ETCButton : ETCBase
{
	public ETCAxis axis = new ETCAxis();
	internal override IEnumerable<ETCAxis> axes { get { return new[] { axis }; } }
}

uniform mat4 WorldViewProj;
attribute vec3 Position0;
varying vec3 vDirection;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    vDirection = Position0;
}

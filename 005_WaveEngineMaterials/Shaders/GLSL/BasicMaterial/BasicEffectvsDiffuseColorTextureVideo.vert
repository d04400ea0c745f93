uniform mat4 WorldViewProj;
uniform mat4 TextCoordTransform;

attribute vec3 Position0;
attribute vec2 TextureCoordinate0;

varying vec2 vTexCoord;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    vTexCoord = (TextCoordTransform * vec4(TextureCoordinate0, 0.0, 1.0)).xy;
}

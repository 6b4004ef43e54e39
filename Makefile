# make test: 构建全部 (含 stubs/ 中的 HikVideoPlugin 替身) 并运行测试
# make run ARGS='...': 启动示例程序 HVPDemo, ARGS 为其命令行参数
DIR = src/HK_Test/Demo_CS/HVPActiveX
TESTS = $(DIR)/HVPActiveX.Tests/bin/Debug/net48
DEMO = $(DIR)/HVPDemo/bin/Debug/net48
PACKAGES = $(shell dotnet nuget locals global-packages -l | sed 's/^global-packages: //')

build:
	dotnet build $(DIR)/HVPActiveX.Tests
	dotnet build $(DIR)/HVPDemo
	gcc -shared -fPIC -o $(TESTS)/libHikVideoPlugin.so stubs/HikVideoPlugin.c
	cp $(TESTS)/libHikVideoPlugin.so $(DEMO)/

test: build
	xvfb-run -a mono $(PACKAGES)xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
		$(TESTS)/HVPActiveX.Tests.dll -noappdomain -parallel none -verbose

run: build
	mono $(DEMO)/HVPDemo.exe $(ARGS)

.PHONY: build test run
